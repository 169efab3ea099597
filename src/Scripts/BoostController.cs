/*
 * Runs a boost meter: fillBoost adds about a third per call, Update eases the bar image toward
 * fillValue, and LateUpdate starts a boost through TweenController once the shown bar passes 0.97,
 * then drains fillValue until it drops below 0.05 and ends the boost.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostController : MonoBehaviour {

	public static BoostController instance;

	public RawImage boostBG;
	public Image bar;
	public Image nitroImg;

	[HideInInspector]
	public float fillValue;

	public bool boosting;

	void Awake () {

		instance = this;

	}
	// Use this for initialization
	void Start () {
		fillValue = 0;
		boosting = false;
	}

	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the bar easing at the same speed when Time.timeScale is changed.
		bar.fillAmount = Mathf.Lerp (bar.fillAmount, fillValue % 1, 5f * Time.unscaledDeltaTime);
	}

	void LateUpdate () {

		if (bar.fillAmount > 0.97f && !boosting) {
			boosting = true;
			TweenController.instance.boostPlayer (true);

		}

		if (boosting) {
			// Aiming past zero at -0.05 lets fillValue actually cross 0.05 and end the boost.
			fillValue = Mathf.LerpUnclamped (fillValue, -0.05f, 0.75f * Time.deltaTime);
			if (fillValue < 0.05f) {
				boosting = false;
				TweenController.instance.boostPlayer (false);

			}

		}

		if (fillValue < 0.05f) {
			bar.enabled = false;
			boostBG.enabled = false;
			nitroImg.enabled = false;
		} else {
			bar.enabled = true;
			boostBG.enabled = true;
			nitroImg.enabled = true;

		}

	}

	public void fillBoost () {
		if (boosting)
			return;
		// Three calls give 0.99668, enough for the shown bar to pass 0.97.
		fillValue += 0.33222592f;
	}

}
