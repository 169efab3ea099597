/*
 * Inspector checkboxes act as one-shot buttons: Update clears each flag, then either takes a COIN
 * object from the shared pool at this position or returns the most recently spawned coin, tracking
 * spawned coins in a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PooolTest : MonoBehaviour {

	public bool spawnCoin;
	public bool destroyCoin;

	List<CoinScript> spawnedObjects;
	// Use this for initialization
	void Start () {
		spawnCoin = false;

		destroyCoin = false;

		spawnedObjects = new List<CoinScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if(spawnCoin){
			spawnCoin = false;

			spawnFromPool();
		}

		if(destroyCoin){
			destroyCoin = false;
			deactivateCoin();
		}
	}

	void spawnFromPool(){
		CoinScript coin = ObjectPoolHandler.instance.activatePoolObject("COIN", transform.position);

		if(coin == null){
			print("No coin Retrieved");
			return;
		}

		coin.transform.parent = transform;

		spawnedObjects.Add(coin);

	}

	void deactivateCoin(){
		if(spawnedObjects.Count > 0 ){
			// Coins return in reverse spawn order.
			ObjectPoolHandler.instance.deactivatePoolObject("COIN", spawnedObjects[spawnedObjects.Count - 1]);
			spawnedObjects.RemoveAt(spawnedObjects.Count - 1);
		}else{
			print("No coin Spawned");
		}
	}
}
