/*
 * Turns a label toward the main camera's yaw. It starts one second after Start, when it fetches
 * the camera transform from CamPathScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabelLookAt : MonoBehaviour {
	Transform camRef;
	bool lookAt;

	IEnumerator Start () {
		yield return new WaitForSeconds(1f);
		camRef = CamPathScript.instance.mainCamTransform;
		lookAt = true;
	}

	private void LateUpdate()
	{
		if (lookAt)
		{
			Quaternion newRot = Quaternion.LookRotation(transform.position - camRef.position);
			// Only the y and w parts are kept, giving a rough yaw-only rotation. A factor of 30
			// per second reaches the target in one frame at 30 fps.
			transform.rotation = Quaternion.Slerp(transform.rotation, new Quaternion(0, newRot.y,0, transform.rotation.w), 30 * Time.deltaTime);
		}
	}
}
