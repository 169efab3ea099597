/*
 * Builds the level-select map for the saved level: it labels and colours ten-per-band markers,
 * rearranges the map parts and places the camera, then zooms in on the current marker and loads
 * that level's scene. Awake reads PlayerPrefs and writes every marker's flags, which must happen
 * before the markers' own Start turns those flags into visuals. Start then runs the timed
 * sequence: an optional intro roll or completion replay, a camera move, and a marker bounce. The
 * bounce's iTween callback chains to a camera shake, whose own callback loads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelProgressionHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; markers read camHolder through it during their transition.
    /// </summary>
    public static LevelProgressionHandler instance;

    public Transform camHolder, mainCamTransform;

    [Space]
    public Transform[] mapParts;

    int currentLevelNumber, displayLevelNumber;
    int pointerNumber, previousPointerNum;
    bool levelChanged;

    [Space]
    public LP_PointerScript[] LP_Pointers;

    [Space]
    public Sprite[] level_Pics;

    [Space]
    public GameObject splashScreen;
    /// <summary>
    /// Static, so it survives scene reloads: the splash and intro roll play only on the first visit
    /// in a session.
    /// </summary>
    static bool firstTime = false;
    int camFocusPointer;

    [Space]
    [SerializeField]
    int totalLevels = 30;

    public bool deletePrefs;

    void Awake()
    {
        instance = this;

        if (deletePrefs)
            PlayerPrefs.DeleteAll();

        // The serialized value is overwritten here, so the picture array length is what counts.
        totalLevels = level_Pics.Length;

        currentLevelNumber = PlayerPrefs.GetInt("SelectedLevel", 1);
        displayLevelNumber = PlayerPrefs.GetInt("DisplayLevel", 1);

        // Markers cycle every ten levels, e.g. level 13 gives pointer 2 and level 10 gives pointer
        // 9.
        pointerNumber = (currentLevelNumber - 1) % 10;
        // Wraps around, so pointer 0 takes the last marker as its predecessor.
        previousPointerNum = (pointerNumber == 0) ? LP_Pointers.Length - 1 : pointerNumber - 1;

        levelChanged = PlayerPrefs.GetInt("isLevelComplete", 0) != 0;
        // The completion flag is consumed here so the unlock replay plays only once per completed
        // level.
        PlayerPrefs.SetInt("isLevelComplete", 0);

        if (!firstTime)
        {
            splashScreen.SetActive(true);
            // On the first visit the splash covers the map, so no completion replay is shown.
            levelChanged = false;
        }
        else
        {
            splashScreen.SetActive(false);
        }

        camFocusPointer = pointerNumber;

        // The picture index starts at the first picture of the current band of ten, 0, 10 or 20.
        int picIndex = 0;

        if (currentLevelNumber > 10)
            picIndex = 10;
        if (currentLevelNumber > 20)
            picIndex = 20;

        // The first marker's label number, e.g. display level 13 gives 13 - 3 + 1 = 11, and each
        // later marker counts up by one.
        int disNumber = displayLevelNumber - (displayLevelNumber % 10) + 1;

        for (int i = 0; i < LP_Pointers.Length; i++)
        {
            LP_Pointers[i].locationPic.sprite = level_Pics[picIndex];
            LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");

            if (i > camFocusPointer)
            {
                LP_Pointers[i].isCompleted = false;
                LP_Pointers[i].isLocked = true;
            }
            else if (i < camFocusPointer)
            {
                // The previous marker is left untouched when a completion is being replayed, so
                // the transition can stamp it.
                if (!(levelChanged && i == previousPointerNum))
                {
                    LP_Pointers[i].isCompleted = true;
                    LP_Pointers[i].isLocked = false;
                }
                else
                {
                    // Keeps the current marker locked so transitionToUnlocked has a lock to
                    // shatter.
                    LP_Pointers[camFocusPointer].isLocked = true;
                }
            }

            disNumber++;
            picIndex++;
        }

        print("cam Focus : " + camFocusPointer);
        // Near either end of the ten markers, the last map part is moved to the left of the first,
        // so markers from the neighbouring band can show there.
        if (camFocusPointer < 3 || camFocusPointer > 7)
        {
            mapParts[(mapParts.Length - 1)].position = mapParts[0].position + new Vector3(-10.75f, 0f, 0f);

            if (displayLevelNumber < 4)
            {
                // Steps from the last index down to Length - 3, hiding three markers while there
                // are no earlier levels to show.
                for (int i = LP_Pointers.Length - 1; i > LP_Pointers.Length - 4; i--)
                {
                    LP_Pointers[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (camFocusPointer < 3)
                {
                    disNumber = displayLevelNumber - (displayLevelNumber % 10);
                    // Traced with display 12 and current 12: disNumber is 10 and picIndex is 10 +
                    // 2 = 12, so the last marker shows 10 with picture 12 and the one before it
                    // shows 9 with picture 11.
                    picIndex = (currentLevelNumber > 10) ? 10 + displayLevelNumber % 10 : currentLevelNumber;

                    print("Pic index : " + picIndex);

                    for (int i = LP_Pointers.Length - 1; i > LP_Pointers.Length - 3; i--)
                    {
                        LP_Pointers[i].isCompleted = true;
                        LP_Pointers[i].locationPic.sprite = level_Pics[picIndex];
                        LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");
                        disNumber--;
                        picIndex--;
                    }
                }
                else if (camFocusPointer > 7)
                {
                    disNumber = displayLevelNumber;
                    print("disNumCount : " + disNumber);

                    // From the focus to the end, markers are relabelled from the display number,
                    // with only the focus left open.
                    for (int i = camFocusPointer; i < LP_Pointers.Length; i++)
                    {
                        if (i != camFocusPointer)
                        {
                            LP_Pointers[i].isCompleted = false;
                            LP_Pointers[i].isLocked = true;
                        }
                        else
                        {
                            LP_Pointers[i].isCompleted = false;
                            LP_Pointers[i].isLocked = false;
                        }
                        LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");
                        disNumber++;
                    }

                    // With ten markers, focus 8 and display 9, this gives 9 + 2 = 11, and picIndex
                    // = 11 % 30 - 1 = 10; markers 0 to 5 then read 11 to 16 and are locked.
                    disNumber = displayLevelNumber + (LP_Pointers.Length - camFocusPointer);
                    print("disNumCount 2 : " + disNumber);

                    picIndex = disNumber % (10 * 3) - 1;
                    print("Pic index 2: " + picIndex);

                    for (int i = 0; i < 6; i++)
                    {
                        LP_Pointers[i].isCompleted = false;
                        LP_Pointers[i].isLocked = true;
                        LP_Pointers[i].locationPic.sprite = level_Pics[picIndex];
                        LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");
                        disNumber++;
                        picIndex++;
                    }

                    disNumber = displayLevelNumber - 1;
                    print("disNumCount 3 : " + disNumber);

                    picIndex = disNumber % (10 * 3) - 1;
                    print("Pic index 3: " + picIndex);

                    // Counts down from the marker before the focus to index 8, marking each as
                    // completed with earlier numbers; with focus 8 no marker qualifies.
                    for (int i = camFocusPointer - 1; i > 7; i--)
                    {
                        LP_Pointers[i].isCompleted = true;

                        LP_Pointers[i].locationPic.sprite = level_Pics[picIndex];
                        LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");
                        disNumber--;
                        picIndex--;
                    }
                }
            }
        }
        else if (camFocusPointer > 5)
        {
            // For focus 6 or 7, the first map part moves to the right of the last, so upcoming
            // levels appear after the end.
            mapParts[0].position = mapParts[(mapParts.Length - 1)].position + new Vector3(10.75f, 0f, 0f);

            // With ten markers, focus 6 and display 7, the first three markers read 12, 13 and 14.
            disNumber = displayLevelNumber + (LP_Pointers.Length - camFocusPointer) + 1;
            for (int i = 0; i < 3; i++)
            {
                LP_Pointers[i].isCompleted = false;
                LP_Pointers[i].isLocked = true;
                LP_Pointers[i].locationLevelNumber.text = (disNumber < 100) ? disNumber.ToString("00") : disNumber.ToString("000");
                disNumber++;
            }
        }

        if (levelChanged)
        {
            // A replay starts from the pre-completion look: current locked, previous neither
            // stamped nor locked.
            LP_Pointers[pointerNumber].isLocked = true;
            LP_Pointers[pointerNumber].isCompleted = false;
            LP_Pointers[previousPointerNum].isLocked = false;
            LP_Pointers[previousPointerNum].isCompleted = false;
        }

        if (camFocusPointer < 1 || camFocusPointer > 7)
        {
            // Near the ends the camera is centred between the first and last map parts, or sits on
            // the first part when display level is below 3.
            camHolder.position = new Vector3((mapParts[0].position.x + mapParts[(mapParts.Length - 1)].position.x) / 2f, 3f, -8f);

            if (displayLevelNumber < 3)
            {
                camHolder.position = new Vector3(mapParts[0].position.x, 3f, -8f);
            }
        }
        else
        {
            if (camFocusPointer < 3)
            {
                camHolder.position = new Vector3(mapParts[0].position.x, 3f, -8f);
            }
            if (camFocusPointer >= 3 && camFocusPointer < 5)
            {
                camHolder.position = new Vector3((mapParts[0].position.x + mapParts[1].position.x) / 2f, 3f, -8f);
            }
            if (camFocusPointer == 5)
            {
                // Focus 5 sits halfway between the first-two-parts midpoint and part 1.
                camHolder.position = new Vector3(((mapParts[0].position.x + mapParts[1].position.x) / 2f + mapParts[1].position.x) / 2f, 3f, -8f);
            }
            if (camFocusPointer > 5 && camFocusPointer < 8)
            {
                camHolder.position = new Vector3((mapParts[(mapParts.Length - 1)].position.x + mapParts[1].position.x) / 2f, 3f, -8f);
            }
        }
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        SoundManager.PlayMusic(SoundManager.instance.Bg1);
        if (!firstTime)
        {
            firstTime = true;

            // The camera tweens in from 6 units to its right after 0.75 s, ending at the position
            // set in Awake.
            rollFromFrontToCurrent(0.75f);
        }
        else
        {
            if (levelChanged)
                StartCoroutine(levelCompleteTransition());
        }

        // The waits give the splash and any replay time to finish before the zoom.
        yield return new WaitForSeconds(0.5f);
        splashScreen.SetActive(false);
        print("ZOOM Out ");
        yield return new WaitForSeconds(1.0f);
        moveCamToPointerAndLoadLevel(camFocusPointer, 0.01f);
        // The zoom and the marker bounce run together; the bounce's completion starts the chain
        // that loads the level.
        shakePointer(camFocusPointer, 0.01f);
    }

    IEnumerator levelCompleteTransition()
    {
        print("transition to LevelComplete");
        yield return new WaitForSeconds(0.1f);
        // The stamp goes on the previous marker 0.15 s before the current marker's lock shatters.
        LP_Pointers[previousPointerNum].transitionToCompleted();
        yield return new WaitForSeconds(0.15f);
        LP_Pointers[pointerNumber].transitionToUnlocked();
    }

    void rollFromFrontToCurrent(float delay)
    {
        print("MOVING ");
        iTween.MoveFrom(camHolder.gameObject,
                        iTween.Hash("position", (camHolder.position + new Vector3(6f, 0f, 0f)),
                                    "delay", delay,
                                    "time", 1.5f,
                                    "easetype", iTween.EaseType.easeInOutExpo
                    ));
    }

    void moveCamToPointerAndLoadLevel(int pointerIndex, float delay)
    {
        // Sets the sound manager's fadeOutSound flag as the camera starts its move toward the
        // level.
        SoundManager.instance.fadeOutSound = true;
        // z of -5 brings the camera nearer to the marker than the map view's -8.
        Vector3 newPos = new Vector3(LP_Pointers[pointerIndex].locationPic.transform.position.x, LP_Pointers[pointerNumber].locationPic.transform.position.y, -5f);

        iTween.MoveTo(camHolder.gameObject,
                        iTween.Hash("position", newPos,
                                    "delay", delay,
                                    "time", 1f,
                                    "easetype", iTween.EaseType.easeInCirc
                    ));
    }

    void shakePointer(int pointerIndex, float delay)
    {
        // The three-point path moves the picture 2.5 units toward negative z and back to its
        // start.
        Vector3[] path = new Vector3[3];

        path[0] = LP_Pointers[pointerIndex].locationPic.transform.position;
        path[1] = path[0] + new Vector3(0f, 0f, -2.5f);
        path[2] = path[0];

        iTween.MoveTo(LP_Pointers[pointerIndex].locationPic.gameObject,
                        iTween.Hash("path", path,
                                    "time", 1f,
                                    "islocal", false,
                                    "easetype", iTween.EaseType.easeInCirc,
                                    "oncomplete", "shakeCamAndLoadScene",
                                    "oncompletetarget", this.gameObject
                    ));
    }

    void playShakeSound()
    {
        SoundManager.PlaySfx(SoundManager.instance.Fx_ShakePic, 0.25f);
    }

    void shakeCamAndLoadScene()
    {
        // When the shake ends, iTween calls loadScene on this object.
        iTween.ShakePosition(mainCamTransform.gameObject,
                                iTween.Hash(
                                        "x", 0.3f, "y", 0.2f, "z", 0.2f,
                                        "time", 0.5f,
                                        "oncomplete", "loadScene",
                                        "oncompletetarget", this.gameObject
                        ));
        // The stamp sound plays as the shake starts.
        playStampSound();
    }

    void LevelProgressionMusic()
    {
        SoundManager.PlaySfx(SoundManager.instance.Fx_Stamp, 0.25f);
    }

    void playStampSound()
    {
        SoundManager.PlaySfx(SoundManager.instance.Fx_Stamp, 0.25f);
    }

    void camShake()
    {
        // The amplitudes here are far larger than the 0.3 / 0.2 shake used before loading.
        iTween.ShakePosition(mainCamTransform.gameObject,
                                iTween.Hash(
                                    "x", 4, "y", 3, "z", 3,
                                    "time", 1f
                        ));
    }

    IEnumerator loadScene()
    {
        print("Loading Level : " + currentLevelNumber);
        yield return new WaitForSeconds(0.1f);
        // Scene names are "Level" plus the number, e.g. "Level13".
        SceneManager.LoadScene("Level" + currentLevelNumber);
    }
}
