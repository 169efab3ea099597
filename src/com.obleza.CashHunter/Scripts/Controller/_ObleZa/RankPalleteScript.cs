/*
 * Fills a results table as racers finish: each postRank writes the current timer text and either
 * You or a random opponent name into the next row. Awake and OnEnable reset the counter, so
 * reopening the panel starts again at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPalleteScript : MonoBehaviour {

    public static RankPalleteScript instance;

    [System.Serializable]
    public class PlayerTime
    {
        public Text playerName, playerTime;
    }

    public PlayerTime[] racerRankPallete;

    int nextRow;
    

    void Awake()
    {
        instance = this;
        nextRow = 0;
    }

    void OnEnable()
    {
        instance = this;
        nextRow = 0;
    }

    public void postRank(bool isPlayer)
    {
        // Calls after the last row are ignored.
        if (nextRow < racerRankPallete.Length)
        {
            racerRankPallete[nextRow].playerTime.text = TimeBarController.instance.timerText.text;
            if (isPlayer)
            {
                racerRankPallete[nextRow].playerName.text = "You";
            }
            else
            {
                racerRankPallete[nextRow].playerName.text = OpponentsNameScript.getRandomName();
            }
            nextRow++;
        }
    }
}
