/*
 * Waits for the first touch on the race touchpad, then starts the countdown camera, shows the race
 * UI, starts the driving music and, one second later, sets TweenController's race flag; it also
 * adds up and displays the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{
    public static UiManager instance;

    [HideInInspector]
    public bool startRace;

    public GameObject raceUI;
    public Text scoreText;

    [Space]
    public GameObject driftHelpFinger;
    public GameObject flipHelpFinger;
    public GameObject preDriftHelp, inZoneHelp, incompleteDriftHelp, postDriftHelp;
    public GameObject helpBG, helpUI;

    int score;

    void Awake()
    {
        instance = this;
        startRace = false;
        score = 0;
    }

    void Update()
    {
        if (!startRace && TweenController.instance.touchpad.Touching)
        {
            startRace = true;
            CamPathScript.instance.countDownCam();
            raceUI.SetActive(true);
            SoundManager.PlayMusic(SoundManager.instance.BgDriveSound);
            SoundManager.instance.fadeInSound = true;
            // Invoke finds beginRace by name, so the method must keep that name.
            Invoke("beginRace", 1f);
        }
    }

    void beginRace()
    {
        TweenController.instance.race = true;
    }

    public void SetScore(int value)
    {
        // Adds to the running total; it does not replace it.
        score += value;
        scoreText.text = score.ToString();
    }
}
