/*
 * Ranks race cars each frame by path progress and reports finishers to the results table. Start
 * builds the list from TweenController's opponents, then adds the player car last, after a
 * half-second wait.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RankingManager : MonoBehaviour {

	public static RankingManager instance;

	public List<TweenController.TweenCar> raceCars;

    bool finishLineReached;
    bool postedPlayerTime;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	IEnumerator Start(){
		// The list is created before the wait, so readers get an empty list rather than null
		// during it.
		raceCars = new List<TweenController.TweenCar>(TweenController.instance.oppCars.Length+2);
		yield return new WaitForSeconds(0.5f);

		for(int i = 0; i < TweenController.instance.oppCars.Length; i++){
			raceCars.Add(TweenController.instance.oppCars[i]);
		}

		raceCars.Add(TweenController.instance.playerCar);
        postedPlayerTime = false;
        finishLineReached = false;

    }
	
	// Update is called once per frame
	void Update () {
		if(TweenController.instance.race){
			for(int i = 0; i < raceCars.Count; i++){
				// Rank is 1 plus the number of cars further along; ties share a rank, so progress
				// 0.3, 0.5, 0.5 gives ranks 3, 1, 1.
				raceCars[i].carRank = 1f;
				for(int j = 0; j < raceCars.Count; j++){
					if(i != j){
						if(raceCars[i].pathPercentage < raceCars[j].pathPercentage){
							raceCars[i].carRank += 1f;
						}
					}
				}

				if(raceCars[i].carPos.trackFinished){
                    finishLineReached = true;
					// The player is found by being the last entry. Stepping i back after the
					// removal keeps the next car from being skipped.
					if(i == raceCars.Count - 1 && !postedPlayerTime){
                        postedPlayerTime = true;
                        RankPalleteScript.instance.postRank(true);
                    }
                    else
                    {
                        RankPalleteScript.instance.postRank(false);
                    }
					raceCars.RemoveAt(i);
					i--;
				}
			}

            // Once any car finishes, the rank cards stop updating.
            if(!finishLineReached){
                for (int i = 0; i < raceCars.Count; i++)
                {
                    if(raceCars[i].rankCard != null)
                    {
                        raceCars[i].rankCard.text = raceCars[i].carRank.ToString();
                    }
                }
            }
		}
	}
}
