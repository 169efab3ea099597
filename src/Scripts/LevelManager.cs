/*
 * Tracks the level being played and, on completion, saves progress to PlayerPrefs for the
 * progression screen. noOfLevels is the build scene count minus 3, and level numbers come from the
 * build index minus 2. playingLevelNum adds noOfLevels for each completed loop, so display numbers
 * keep rising after play wraps back to level 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public int CurrentLevel { get; set; }
    public int NextLevel { get; set; }

    [HideInInspector]
    public int noOfLevels;
    int loopCount;
    [HideInInspector]
    public int playingLevelNum;
    int nextLevelNum;
    int selectedLevel;
    void Awake()
    {
        instance = this;
        // For example, 13 scenes in the build settings give 10 levels.
        noOfLevels = SceneManager.sceneCountInBuildSettings-3;
        int loopCount = PlayerPrefs.GetInt("loopCount", 0);
        // Example: build index 4, 10 levels and a loopCount of 2 give 2 + 20 = 22.
        playingLevelNum = ((Application.loadedLevel - 2) + (noOfLevels * loopCount));
        nextLevelNum = playingLevelNum + 1;

        print("GA Level Start : " + playingLevelNum);
    }

    void Start()
    {
        CurrentLevel = Application.loadedLevel - 2 ;

        setUI();
    }



    public void setUI()
    {
        
    }

    public void levelComplete()
    {

        print("GA Level Complete : " + playingLevelNum);

        
        CurrentLevel++;

        PlayerPrefs.SetInt("DisplayLevel", playingLevelNum+1);

        // Difficulty rises by 0.05 per completed level and is capped at 1.
        TweenController.instance.difficulty = Mathf.Min(TweenController.instance.difficulty + 0.05f, 1f);

        // Past the last level, the loop counter goes up and play wraps to level 1.
        if (CurrentLevel <= noOfLevels)
        {
            PlayerPrefs.SetInt("currentLevel", CurrentLevel);
        }
        else
        {
            int loopCount = PlayerPrefs.GetInt("loopCount", 0);
            loopCount++;
            PlayerPrefs.SetInt("loopCount", loopCount);

            PlayerPrefs.SetInt("currentLevel", 1);
            CurrentLevel = 1;
            
            PlayerPrefs.SetInt("Newlevel", CurrentLevel);
        }

        PlayerPrefs.SetInt("isLevelComplete", 1);
        // SelectedLevel follows the saved currentLevel; LevelProgress reads it, along with
        // isLevelComplete.
        PlayerPrefs.SetInt("SelectedLevel", PlayerPrefs.GetInt("currentLevel", 1));
       
    }

    public void advanceToNextLevel()
    {
        print("current : " + CurrentLevel);
        SceneManager.LoadScene("LevelProgression");
    }

}
