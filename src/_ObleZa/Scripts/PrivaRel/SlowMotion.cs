/*
 * On the first Player trigger entry, this lowers Time.timeScale by speed each frame down to
 * timeScale, waits duration, then restores 1. isTriggered is never cleared, so it fires once.
 */
using UnityEngine;
using System.Collections;

public class SlowMotion : MonoBehaviour {

	public float timeScale = 1f;
	public float speed = 0.01f;
	public float duration = 1f;

	bool isTriggered;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" && !isTriggered){
			isTriggered = true;
			StartCoroutine(ChangeTimeScale());
		}
	}

	IEnumerator ChangeTimeScale(){
		while(Time.timeScale > timeScale){
			Time.timeScale -= speed;
			yield return null;
		}

		// WaitForSeconds counts scaled time, so one second at scale 0.3 lasts about 3.3 real
		// seconds.
		yield return new WaitForSeconds(duration);
		Time.timeScale = 1f;
	}
}
