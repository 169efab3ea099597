/*
 * Speeds up game time between drift zones. After the car leaves a zone, Time.timeScale climbs from
 * 1 to 1.5 at the midpoint toward the next drift entry. It then falls back, and is reset to 1
 * within 5 units of that entry. Start waits a second and then subscribes to the car's exit event,
 * which OnDestroy removes. While drift help is on, nothing changes. After the last entry the scale
 * goes back to 1 and the component disables itself.
 */
using UnityEngine;
using System.Collections;

public class TimeManipulator : MonoBehaviour
{

	public Transform[] driftEntries;
	int entryIndex;

	float timeScale;
	float curDistance;
	float disToNextEntry;
	float percentDisLeft;

	bool changeTimeScale;

	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds (1f);
		entryIndex = 0;
		timeScale = 1f;
		curDistance = 0f;
		// changeTimeScale stays false until the first exit, so the approach to the first entry
		// runs at normal speed.
		disToNextEntry = Vector3.Distance (TweenController.instance.playerCar.car.transform.position,
			driftEntries [entryIndex].position);
		percentDisLeft = 0f;
		changeTimeScale = false;

		TweenController.instance.playerCar.carPos.OnExitingDriftZone += driftZoneExit;
	}

	// Update is called once per frame
	void Update ()
	{
		if (TweenController.instance.race) {
			if (TweenController.instance.driftHelpEnabled) {
				return;
			}
			if (entryIndex < driftEntries.Length) {
				curDistance = Vector3.Distance (TweenController.instance.playerCar.car.transform.position,
			                               driftEntries [entryIndex].position);
				// This is the fraction of the starting distance still left; it begins near 1 just
				// after an exit.
				percentDisLeft = curDistance / disToNextEntry;

				// Coming close to the entry resets the scale and stops further changes until the
				// next exit.
				if (curDistance < 5f) {
					changeTimeScale = false;
					timeScale = 1f;
				}

				if (changeTimeScale) {
					if (percentDisLeft > 0.5f) {
						// For example, with 0.75 left the scale is 1 + 0.5 × 0.5 = 1.25; at
						// exactly 0.5 neither branch runs and the last value stays.
						timeScale = 1f + 0.5f * (2f * (1f - percentDisLeft));
					}
					if (percentDisLeft < 0.5f) {
						timeScale = 1f + 0.5f * (2f * percentDisLeft);
					}
				}	

				Time.timeScale = timeScale;
			} else {
				Time.timeScale = 1f;
				enabled = false;
			}
		}
	}

	void driftZoneExit ()
	{
		// The starting distance to the next entry is measured from where the car leaves the zone.
		entryIndex++;
		if (entryIndex < driftEntries.Length) {
			disToNextEntry = Vector3.Distance (TweenController.instance.playerCar.car.transform.position,
			                                   driftEntries [entryIndex].position);
			changeTimeScale = true;
		}
	}

	void OnDestroy ()
	{
		TweenController.instance.playerCar.carPos.OnExitingDriftZone -= driftZoneExit;
	}
}
