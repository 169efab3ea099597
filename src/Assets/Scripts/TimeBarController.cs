/*
 * Drives a countdown bar that drains as the player car advances along its path toward the finish
 * percentage, and refills from drifting. During the race, FixedUpdate computes the target fill:
 * one, minus the drain, plus the running drift bonus and the banked drift points, floored at zero.
 * LateUpdate eases the shown bar toward that target, updates the timer text, and starts the
 * out-of-time coroutine once the bar is nearly empty before the finish. driftPercentEffect banks
 * the running bonus. Start reads TweenController.instance, so that object must already be set up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimeBarController : MonoBehaviour
{
	public static TimeBarController instance;
	public RawImage timeBarBG;
	public Image timeBar;
	public Text timerText;

	[HideInInspector]
	public float fillValue;

	float currentDriftingBonus;
	float completedDriftsPoints;
	int noOfDriftZones;

	float finPercentEqualiser;

	float timerSpeed;

	float time_incrementer = 1f;
	float time_decrementer;
	float driftPercentageExcess;
	float driftTimeCounter;

	void Awake ()
	{
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		fillValue = 1f;
		timeBar.fillAmount = 1f;

		noOfDriftZones = GameObject.FindGameObjectsWithTag ("StartDriftZone").Length;
	
		// More drift zones mean a faster drain and a lower bonus cap; with 4 zones the decrementer
		// is 1.2 and the incrementer cap is 0.05 × 80 = 4.
		time_decrementer = 1f + 0.05f * noOfDriftZones;
		time_incrementer = 0.05f * (100 - 5 * noOfDriftZones);

		finPercentEqualiser = 1f - TweenController.instance.finishPercentage;

		driftPercentageExcess = 0f;
		driftTimeCounter = 0f;

		currentDriftingBonus = 0f;
		completedDriftsPoints = 0f;

		// This is the amount added to the drift bonus on each fixed step while drifting, scaled by
		// car speed.
		timerSpeed = 0.0001f * (TweenController.instance.playerCar.carSpeed + TweenController.instance.playerCar.carSpeed * finPercentEqualiser);
	}

	void LateUpdate ()
	{
		// Exponential smoothing: each frame the bar moves a fraction, 5 × deltaTime, of the
		// remaining gap to fillValue.
		timeBar.fillAmount = Mathf.LerpUnclamped (timeBar.fillAmount, fillValue, 5f * Time.deltaTime);

		setTimerText (timeBar.fillAmount);
		if (timeBar.fillAmount < 0.0005f && !TweenController.instance.playerCar.carPos.trackFinished) {
			StartCoroutine (TweenController.instance.outOfTime ());
		}
	}

	void FixedUpdate ()
	{
		if (TweenController.instance.race) {
			// The drain equals time_decrementer when the car's path percentage reaches the finish
			// percentage; with 4 zones at the halfway point it is 1.2 × 0.5 = 0.6.
			float timerDrainer = time_decrementer * (TweenController.instance.playerCar.pathPercentage / TweenController.instance.finishPercentage);
			fillValue = 1 - timerDrainer + currentDriftingBonus + completedDriftsPoints > 0 ? 1 - timerDrainer + currentDriftingBonus + completedDriftsPoints
				: 0;

			if (TweenController.instance.playerDrifting) {
				// The bonus grows only while it is below the cap, so it can pass the cap by at
				// most one timerSpeed step.
				currentDriftingBonus = currentDriftingBonus < time_incrementer ? currentDriftingBonus += timerSpeed : currentDriftingBonus;
			}
		}
	}

	public void addTime ()
	{
	
	}

	public void driftPercentEffect (float percentage, int driftNumber)
	{
		driftTimeCounter = 0f;
		// percentage is on a 0–100 scale; with difficulty 0.8 a drift needs at least 60 to bank
		// the full bonus, otherwise only half.
		if (percentage / 100f >= TweenController.instance.difficulty * 0.75f) {
			completedDriftsPoints += currentDriftingBonus;
		} else {
			completedDriftsPoints += currentDriftingBonus / 2f;
		}
		currentDriftingBonus = 0f;
	}

	void OnEnable ()
	{
		if (UiManager.instance != null) {
			StartCoroutine (dropTimeBar ());
		}
	}

	IEnumerator dropTimeBar ()
	{
		// The original position is kept so the parent can be put back exactly once the elastic
		// tween has run.
		Vector3 orgPos = transform.parent.position;
		if (UiManager.instance.startRace) {
			iTween.MoveFrom (transform.parent.gameObject, iTween.Hash ("position", transform.parent.position + new Vector3 (0f, 100f, 0f), "time", 1f, 
			                                                           "easetype", iTween.EaseType.easeOutElastic));
			yield return new WaitForSeconds (1f);
			transform.parent.position = orgPos;
		}
	}

	void setTimerText (float time)
	{
		// A full bar reads as 60 seconds.
		float secondsLeft = time * 60;
		string timerSecs = secondsLeft.ToString ("00.");
		string timerMillis = ((secondsLeft * 100) % 60).ToString ("00.");

		// The text stops updating once one second or less is left.
		if (secondsLeft > 1f) {
			timerText.text = "00" + ":" + timerSecs + ":" + timerMillis;
			if (secondsLeft < 10f) {
				// Below ten seconds the colour moves a little toward red each frame.
				timerText.color = Color.Lerp (timerText.color, Color.red, Time.deltaTime);
			}
		}
	}
}
