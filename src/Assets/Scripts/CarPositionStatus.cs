/*
 * Holds public, inspector-hidden state about a car (air time, elevation deltas, ascend and descend
 * values, flip permission, drift-zone and finish status) and reports drift-zone entry, exit and
 * landing through events. Awake resets the fields to their starting values and caches the
 * CarBodyScript on the same object. OnTriggerEnter reacts to tagged trigger colliders. A
 * start-drift-zone trigger raises OnEnteringDriftZone with the zone's camera point, cone count and
 * turn direction, and sets the car body's turn direction. An end trigger raises OnExitingDriftZone
 * and resets that direction. The finish trigger hides the drift map camera and sets trackFinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarPositionStatus : MonoBehaviour
{
	[HideInInspector]
	public float raycastLength;

	[HideInInspector]
	public bool carInAir;

	[HideInInspector]
	public float airTime;

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked with no null check even when nothing
	/// subscribes.
	/// </summary>
	public event System.Action OnCarLanding = delegate { };

	[HideInInspector]
	public bool carLanding;

	[HideInInspector]
	public float carPointElevation;

	[HideInInspector]
	public float elevationDelta_carPoint;

	[HideInInspector]
	public float carLookElevation;

	[HideInInspector]
	public float elevationDelta_carLookAt;

	[HideInInspector]
	public bool carAscending;

	[HideInInspector]
	public float ascendValue;

	[HideInInspector]
	public bool carDescending;

	[HideInInspector]
	public float descendValue;

	[HideInInspector]
	public Vector3 lookAtPoint;

	[HideInInspector]
	public float rotateXSpeed;

	[HideInInspector]
	public float dropGravityFactor;

	[HideInInspector]
	public bool allowFlip;

	[HideInInspector]
	public bool trackFinished;

	private bool isInDriftZone;
	public bool IsInDriftZone{get{return isInDriftZone;}}
	public bool allowPrints;
	
	/// <summary>
	/// Arguments are the zone's camera point, the expected cone total (0 when the zone has no cone
	/// holder) and whether the zone turns right.
	/// </summary>
	public event System.Action<Transform, int, bool> OnEnteringDriftZone = delegate { }; 
	public event System.Action OnExitingDriftZone = delegate { };
	
	CarBodyScript carbodyscript;
	
	void Awake()
	{
		carInAir = false;
		carLanding = false;
		carPointElevation = 0f;
		elevationDelta_carPoint = 1;
		carLookElevation = 0f;
		elevationDelta_carLookAt = 1;
		carAscending = false;
		ascendValue = 0;
		carDescending = false;
		descendValue = 0;
		isInDriftZone = false;
		trackFinished = false;
		
		lookAtPoint = new Vector3();
		rotateXSpeed = 1;
		dropGravityFactor = 0;
		
		allowFlip = true;

		// May be null when no CarBodyScript is attached, so the trigger handler checks before each
		// use.
		carbodyscript = GetComponent<CarBodyScript>();
	}

	public void carLanded(float airTime)
	{
		if (allowPrints)
		{
			print(transform.name + " Landed!");
		}
		
		// Listeners run before the airTime field is reset, so they can still read its value.
		OnCarLanding();

		this.airTime = 0;

	}

	/// <summary>
	/// Blocks flipping for two seconds of scaled time and then allows it again.
	/// </summary>
	IEnumerator disableLanding()
	{
		allowFlip = false;
		yield return new WaitForSeconds(2f);
		allowFlip = true;
	}
	
	void Update()
	{
		if(allowPrints)
			print("Car in Air : " + carInAir);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("StartDriftZone"))
		{
			// The event fires only on a start trigger met while outside a zone, so overlapping
			// start triggers do not fire it twice.
			if (!IsInDriftZone)
			{
				if (other.gameObject.GetComponent<DriftZoneCam>() != null)
				{
					DriftZoneCam driftZoneCam = other.gameObject.GetComponent<DriftZoneCam>();
					int expectedTotalCones = driftZoneCam.conesInfoHolder != null ? driftZoneCam.conesInfoHolder.totalCones : 0;
					bool turnRight = driftZoneCam.conesInfoHolder != null && driftZoneCam.conesInfoHolder.turnRight;
					
					OnEnteringDriftZone(driftZoneCam.camPoint,expectedTotalCones,turnRight);

					if (carbodyscript != null)
					{
						// Right-turning zones map to -1 and the others to 1.
						carbodyscript.actualTurnDirection = turnRight ? -1 : 1;
					}
				}
				
			}
			isInDriftZone = true;
		}

		if(other.gameObject.CompareTag("EndDriftZone"))
		{
			if (IsInDriftZone)
			{	
				OnExitingDriftZone();
			}
			isInDriftZone = false;

			if (carbodyscript != null)
			{
				carbodyscript.actualTurnDirection = 0;
			}
		}

		if (other.gameObject.CompareTag("FinishPoint"))
		{
			// CamPathScript.instance must already be assigned when the finish is reached.
			CamPathScript.instance.driftMapCam.gameObject.SetActive(false);

			trackFinished = true;
		}
	}


}
