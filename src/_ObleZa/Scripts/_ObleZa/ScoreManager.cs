/*
 * Holds a running total score and a drift score in one globally reachable component, both zeroed
 * at start.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
    public static ScoreManager instance;
    public int totalScore;
    public float currentDriftScore;

    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently woken instance wins.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        currentDriftScore = 0;
        totalScore = 0;
    }

    public void updateTotalScore(int score)
    {
        totalScore += score;
    }
}
