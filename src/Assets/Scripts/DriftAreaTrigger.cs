/*
 * Swaps a mesh's material once, 0.35 seconds after a Player-tagged collider stays in the trigger
 * while the player is drifting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DriftAreaTrigger : MonoBehaviour {
	public Material pre_DriftMat;
	public Material post_DriftMat;
	private Material currentMat;
	bool swapMaterial;
	MeshRenderer driftMesh;
	void Start()
	{
		swapMaterial = false;
		driftMesh = GetComponent<MeshRenderer>();
		driftMesh.material = pre_DriftMat;
	}
	private void OnTriggerStay(Collider other)
	{
		// swapMaterial is set before the coroutine starts and is never cleared, so each object
		// swaps only once.
		if(other.gameObject.CompareTag("Player") && TweenController.instance.playerDrifting && !swapMaterial)
		{
			swapMaterial = true;
			StartCoroutine(delayChangeMat());
		}
	}

	IEnumerator delayChangeMat()
	{
		yield return new WaitForSeconds(0.35f);
		driftMesh.material = post_DriftMat;
	}
}
