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

    int i;
    

    void Awake()
    {
        instance = this;
        i = 0;
    }

    void OnEnable()
    {
        instance = this;
        i = 0;
    }

    public void postRank(bool isPlayer)
    {
        if (i < racerRankPallete.Length)
        {
            racerRankPallete[i].playerTime.text = TimeBarController.instance.timerText.text;
            if (isPlayer)
            {
                racerRankPallete[i].playerName.text = "You";
            }
            else
            {
                racerRankPallete[i].playerName.text = OpponentsNameScript.getRandomName();
            }
            i++;
        }
    }
}
