/*
 * Drives the level-progression map screen. Start labels the map pointers with display level
 * numbers in blocks of ten, then places the map and the player marker from the saved selected
 * level. It then tweens the marker to the selected level's picture. When the tween ends, iTween
 * calls LoadLevel, which loads the scene named "Level" plus the saved SelectedLevel after 0.6
 * seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour
{
    //text display varables
    int totalLevels = 30;

    public RawImage[] locationPic_holders;
    Text[] displayLevelNumbers;

    //Background LOD variables
    public RawImage[] rwBgs;
    public RawImage[] rwTitleBgs;
    public LP_PointerScript[] LP_Pointers;
    public RectTransform player;

    public Texture[] levelIconTextures;
    
    
    public int selectedLevel;
    int totalLevelsInSet;
    
    //background image
    public Texture[] newBgs;
    public Texture[] titleBgs;

    public RectTransform[] locks;
    public Text[] depthTexts;
    public bool testLevel;
    
    int currentLevelNumber;
    int displayLevelNumber;
    
    int pointerNumber;
    bool levelChanged;
    
	//Progression Level Pics text
	[Space]
	public Texture[] level_Pics;
	void Awake()
	{
		// Replaces the default of 30 with the number of level pictures.
		totalLevels = level_Pics.Length;
	}
	
    // Use this for initialization
    void Start()
    {
        currentLevelNumber = PlayerPrefs.GetInt("SelectedLevel", 1);
        displayLevelNumber = PlayerPrefs.GetInt("DisplayLevel", 1);
        
        // Position 1 to 10 within a block of ten; for example, level 13 gives 3.
        pointerNumber = (currentLevelNumber - 1) %10 + 1;
        
        // First number of the display block; for example, display level 27 gives 21, so the
        // pointers read 21, 22 and so on.
        var labelNumber = displayLevelNumber - ((displayLevelNumber - 1) % 10);
        for(int i =0;i<LP_Pointers.Length;i++)
        {
            // Two digits below 100 (for example 07), three from 100.
            LP_Pointers[i].locationLevelNumber.text = labelNumber < 100 ? labelNumber.ToString("00") : labelNumber.ToString("000");
            labelNumber++;
        }
        
        // LevelManager.levelComplete sets this flag to 1.
        levelChanged = PlayerPrefs.GetInt("isLevelComplete", 0) != 0;
        if (!levelChanged)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(pointerNumber, transform.localPosition.y ,transform.localPosition.z), Time.deltaTime);

        }
        for(int i = 0; i < rwTitleBgs.Length; i++)
        {
            rwTitleBgs[i].gameObject.SetActive(true);
        }
        // Levels are grouped in sets of four pictures.
        totalLevelsInSet = 4;

        // Only in the editor with testLevel ticked is the inspector value of selectedLevel kept.
        if (Application.isMobilePlatform || !testLevel)
        {
            selectedLevel = PlayerPrefs.GetInt("SelectedLevel", 1);
        }
        // For example, level 10 falls in set 3 and level 13 in set 4.
        var centerOnLocationNo = (selectedLevel - 1) / totalLevelsInSet + 1;
        RawImage centerOn = null;
        RawImage moveToPic = null;
        int beginningLevelNumber = 1;
        // In the first three sets the picture index is the level minus one, and the marker starts
        // on the previous level's picture, or on the first.
        if (centerOnLocationNo <= 3)
        {
            beginningLevelNumber = 1;
            moveToPic = locationPic_holders[selectedLevel - 1];
            centerOn = locationPic_holders[Mathf.Max(selectedLevel - 2, 0)];
        }
        else
        {
            // Later sets are laid out from three sets back. For example, level 13 gives beginning
            // level 5, and since 13 % 4 = 1 the marker moves to index 3+1+4 = 8, starting at index
            // 7.
            beginningLevelNumber = (centerOnLocationNo - 3) * totalLevelsInSet + 1;
            print("beginningLevelNumber "+ beginningLevelNumber);
            moveToPic = locationPic_holders[(totalLevelsInSet - 1) + (selectedLevel % totalLevelsInSet) + totalLevelsInSet];
            centerOn = locationPic_holders[(totalLevelsInSet - 1) + (selectedLevel % totalLevelsInSet - 1) + totalLevelsInSet];
            // A multiple of four leaves remainder 0, so it uses the last picture instead. For
            // example, level 16 moves to index 8+3 = 11, starting at 10.
            if ((selectedLevel % totalLevelsInSet) == 0)
            {
                moveToPic = locationPic_holders[(totalLevelsInSet * 2) + ((totalLevelsInSet - 1) + (selectedLevel % totalLevelsInSet) )];
                centerOn = locationPic_holders[(totalLevelsInSet * 2) + ((totalLevelsInSet - 1) + (selectedLevel % totalLevelsInSet) -1)];

            }
        }
        
        // The marker sits 50 units right of and 100 units above a picture, the same offset used
        // for the tween target.
        player.position = new Vector3(centerOn.transform.position.x + 50, centerOn.transform.position.y + 100, centerOn.transform.position.z);

        // Scrolls the map so the target picture lands at 40% of the screen width.
        transform.position -= new Vector3(moveToPic.transform.position.x - Screen.width * 0.4f, 0f, 0f);
        
        
        // Clamps the scroll so the map's anchored x never goes above 0.
        if(GetComponent<RectTransform>().anchoredPosition.x > 0)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, GetComponent<RectTransform>().anchoredPosition.y);
        }

        Vector3 newPos = new Vector3(moveToPic.transform.position.x + 50, moveToPic.transform.position.y + 100, moveToPic.transform.position.z);
        // A two-second eased move; when it completes, iTween calls LoadLevel on this object.
        iTween.MoveTo(player.gameObject,
            iTween.Hash("position", newPos, "time", 2, "easeType", "easeInOutQuad", "oncomplete", "LoadLevel",
                "oncompletetarget", this.gameObject));
    }

    

    void LoadLevel()
    {
        Invoke("LoadScene", 0.6f);
    }

    void LoadScene()
    {
        // Reads SelectedLevel again, so a saved 5 loads the scene named Level5.
        int currentLevel = PlayerPrefs.GetInt("SelectedLevel", 1);
        SceneManager.LoadScene("Level" + currentLevel);
    }
}
