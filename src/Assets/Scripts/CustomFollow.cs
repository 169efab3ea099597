/*
 * Third-person follow camera driven by the player car's state. Update eases drift, jump and
 * landing offsets and the field of view toward targets at rates scaled by car speed. LateUpdate
 * then uses those offsets to place the camera behind and above the target and aims it at the
 * target. landEffect sets a flag that the next Update consumes. Unscaled delta time keeps this
 * motion unaffected by the time scale.
 */
using UnityEngine;
public class CustomFollow : MonoBehaviour
{

	[SerializeField]
	public Transform target;
	[SerializeField]
	public float distance = 10.0f;
	[SerializeField]
	public float height = 5.0f;
	[SerializeField]
	private float rotationDamping;
	[SerializeField]
	private float heightDamping;
	
	public Camera cam;
	float jumpFactor;
	float ascendFactor;
	float descendFactor;
	float landingFactor;
	float driftingFactor;
	bool justLanded;
	void Start()
	{
		jumpFactor = 0;
		ascendFactor = 0;
		descendFactor = 0;
		landingFactor = 0;
		driftingFactor = 0;	
	}


	float jumpTime;
	void Update()
	{
		if (TweenController.instance.playerDrifting)
		{	
			// Drifting pulls the camera 1 unit closer and 1.5 lower, and narrows the field of view
			// to 60. Speed scales the rate: at speed 10 the value moves 12 per second.
			driftingFactor = Mathf.MoveTowards(driftingFactor,-1,TweenController.instance.playerCar.carSpeed * 1.2f * Time.unscaledDeltaTime);
			cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView,60,TweenController.instance.playerCar.carSpeed * 1.2f * Time.unscaledDeltaTime);

		}
		else
		{
			driftingFactor= Mathf.MoveTowards(driftingFactor,0,TweenController.instance.playerCar.carSpeed * 1.7f * Time.unscaledDeltaTime);
			cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView,80,TweenController.instance.playerCar.carSpeed * 1.7f * Time.unscaledDeltaTime);
		}
		
		if(TweenController.instance.playerCar.carPos.carInAir)
		{
			// In the air, the factor climbs toward 1 ten times slower than it decays on the
			// ground, so the extra height builds slowly and drops back quickly.
			jumpFactor = Mathf.MoveTowards(jumpFactor,1,TweenController.instance.playerCar.carSpeed*0.05f * Time.unscaledDeltaTime);
		}
		else
		{		
			jumpFactor = Mathf.MoveTowards(jumpFactor,0,TweenController.instance.playerCar.carSpeed * 0.5f * Time.unscaledDeltaTime);		
		}		
		
		// On the frame after landEffect, the flag is cleared and the landing-factor easing is
		// skipped.
		if (justLanded)
		{
			justLanded = false;
			jumpTime = 0;
		}
		else
		{
			landingFactor = Mathf.Lerp(landingFactor,0,TweenController.instance.playerCar.carSpeed * 1.25f * Time.unscaledDeltaTime);
		}
	}

	public void LateUpdate()
	{
		
		if (!target) return;

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height + descendFactor + ascendFactor*0.66f;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.unscaledDeltaTime);

		// With height 5, the target settles 10 above the target on the ground and 15 once
		// jumpFactor reaches 1. The rate grows with speed times jumpFactor, and LerpUnclamped
		// doesn't cap it at 1.
		currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight + driftingFactor*1.5f +  height * (1 + jumpFactor), heightDamping*(1 + TweenController.instance.playerCar.carSpeed * jumpFactor) * Time.unscaledDeltaTime);
		
		Quaternion currentRotation = Quaternion.Euler(0,currentRotationAngle,0f);
		
		// The position is rebuilt from the target each frame. It steps back along the damped yaw
		// by the distance plus offsets, then takes the eased height as y.
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * (distance + ascendFactor + landingFactor + driftingFactor);
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);

		transform.LookAt(target);
	}

	public void landEffect(float airTime)
	{
		// Half the air time is stored, but the next Update resets jumpTime to 0.
		jumpTime = airTime / 2;
		justLanded = true;
	}

}
