/*
 * Animates a coin pickup. triggerCoin marks the coin as collected, adds one to the score and
 * starts iTween tweens that spin the coin, lift the whole object 12 units and scale the coin over
 * half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinScript : MonoBehaviour
{
	public GameObject coinBurstParticle;
	public GameObject coin;
	private bool isTriggered;
	void Start () {
		isTriggered = false;
		coin.transform.localScale = Vector3.one;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			if (isTriggered)
			{
				return;
			}

			isTriggered = true;
		}
	}

	public void triggerCoin()
	{
		isTriggered = true;
		// Resetting to one before halving makes the start scale always 0.5, and ScaleTo then
		// doubles it back to 1.
		coin.transform.localScale = Vector3.one;
		coin.transform.localScale *= 0.5f;
		StartCoroutine(coinTween());
	}
	
	IEnumerator coinTween()
	{
		ScoreManager.instance.updateTotalScore(1);
		UiManager.instance.SetScore(1);
		iTween.RotateBy(coin, iTween.Hash("y", -10, "time", 1.5f, "islocal", true, "space", Space.Self));
		iTween.MoveTo(this.gameObject,
			iTween.Hash("y", transform.position.y + 12f, "time", 0.5f, "easetype", iTween.EaseType.easeInCirc, "islocal",
				false));
		
		iTween.ScaleTo(coin,
			iTween.Hash("scale", coin.transform.localScale * 2, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal",
				true));
		yield return new WaitForSeconds(.49f);
	}
}
