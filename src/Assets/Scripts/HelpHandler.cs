/*
 * Runs the tutorial overlays for drifting and flipping, driven by calls from other scripts and by
 * the touchpad state. Start reads the saved display level and loss count. Flip help stays enabled
 * only on display level 2. Drift help, and this component, stay on only on level 1 or after three
 * or more losses. Both helps pause the game at Time.timeScale 0 while the player is not touching
 * and resume at 1 while they touch, with the finger animation playing only while paused.
 * endDriftHelp shows a short slowed post-drift message, then restores normal time and the camera,
 * and resets the drift UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpHandler : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the last HelpHandler to wake becomes the shared instance.
    /// </summary>
    public static HelpHandler instance;
    
    [HideInInspector]
    public bool showHelp;

    [Space]
    public bool deletePrefs;
    bool isFirstDrift;
    /// <summary>
    /// driftInstructions counts its prompts here and shows at most four.
    /// </summary>
    int driftHelpCount;
    bool helpRunning;
    Animator driftFingerAnim;
    Animator flipFingerAnim;

    void Awake()
    {
        instance = this;
        if(deletePrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        driftHelpCount = 0;
    }

    // Use this for initialization
    void Start()
    {
        isFirstDrift = true;

        // Both helps start enabled, and the checks below switch them off depending on saved
        // progress.
        TweenController.instance.driftHelpEnabled = true;
        TweenController.instance.flipHelpEnabled = true;
        helpRunning = false;

        driftFingerAnim = UiManager.instance.driftHelpFinger.GetComponent<Animator>();
        flipFingerAnim = UiManager.instance.flipHelpFinger.GetComponent<Animator>();

        // Example: display level 3 with 1 loss disables both helps and this component, while level
        // 3 with 3 losses keeps drift help but not flip help.
        var currentLevel = PlayerPrefs.GetInt("DisplayLevel",1);
        print("Display Level : " + currentLevel);

        var lossCount = PlayerPrefs.GetInt("lossCount",0);
        print("loss Count : " + lossCount);

        if (currentLevel != 2)
        {
			
            TweenController.instance.flipHelpEnabled = false;
        }
        
        if (currentLevel != 1 && lossCount < 3)
        {
            enabled = false;
            TweenController.instance.driftHelpEnabled = false;
        }
    }
    void OnEnable()
    {
        // Does nothing while the TweenController singleton is unassigned; otherwise hides every
        // drift help object and re-arms drift help.
        if (TweenController.instance != null)
        {
            UiManager.instance.preDriftHelp.SetActive(false);//HelpObjects at level start
            UiManager.instance.inZoneHelp.SetActive(false);
            UiManager.instance.driftHelpFinger.SetActive(false);
            UiManager.instance.incompleteDriftHelp.SetActive(false);
            UiManager.instance.postDriftHelp.SetActive(false);
            showHelp = false;
            TweenController.instance.driftHelpEnabled = true;
            isFirstDrift = true;
        }
    }

    /// <summary>
    /// Each call re-checks the touchpad, so repeated calls keep the pause in step with touch. The
    /// first prompt shows at once, and later ones only if the player is not touching. showHelp
    /// blocks new prompts until resetHelpUI clears it.
    /// </summary>
    public void driftInstructions()
    {
        if(!showHelp)
        {
            if(driftHelpCount < 4)
            {
                if(driftHelpCount == 0)
                {
                    StartCoroutine(delayDriftInstructions(false));
                }
                else
                {
                    if(!TweenController.instance.touchpad.Touching)
                    {
                        StartCoroutine(delayDriftInstructions(true));
                    }
                }
                driftHelpCount++;
            }
        }

        // While help runs, touching resumes normal time and freezes the finger animation, and
        // releasing pauses the game and restarts the animation.
        if(helpRunning)
        {
            if(TweenController.instance.touchpad.Touching)
            {
                if(driftFingerAnim.enabled == true)
                {
                    driftFingerAnim.enabled = false;
                }
                Time.timeScale = 1f;
            }
            else
            {
                if(driftFingerAnim.enabled == false)
                {
                    driftFingerAnim.enabled = true;
                }
                Time.timeScale = 0f;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the 0.6 s wait does not elapse while Time.timeScale is
    /// 0.
    /// </summary>
    IEnumerator delayDriftInstructions(bool waitForTouch)
    {
        showHelp = true;
        if (waitForTouch)
        {
            yield return new WaitForSeconds(0.6f);
        }

        // Goes ahead when called without waiting, or when the player is still not touching after
        // the wait; helpRunning stops the overlay being set up twice.
        if (!TweenController.instance.touchpad.Touching || !waitForTouch)
        {
            if (!helpRunning)
            {
                helpRunning = true;
                isFirstDrift = false;
                PlayerPrefs.SetInt("firstDrift", 0);
                UiManager.instance.preDriftHelp.SetActive(false);
                UiManager.instance.inZoneHelp.SetActive(true);
                UiManager.instance.driftHelpFinger.SetActive(true);
                UiManager.instance.helpBG.SetActive(true);
                Time.timeScale = 0f;
                CamPathScript.instance.showHelpCam();
                UiManager.instance.helpUI.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the pre-zone prompt at quarter speed for 0.25 s of scaled time, about one real second,
    /// then restores normal speed. It is skipped if the prompt is already visible.
    /// </summary>
    public IEnumerator helpBeforeDriftZone()
    {
        if (driftHelpCount < 14)
        {
            if (!UiManager.instance.preDriftHelp.activeSelf)
            {
                UiManager.instance.helpUI.SetActive(true);
                UiManager.instance.preDriftHelp.SetActive(true);

                Time.timeScale = 0.25f;
                yield return new WaitForSeconds(0.25f);
                Time.timeScale = 1f;

                UiManager.instance.preDriftHelp.SetActive(false);
            }
        }
        else
        {
            endDriftHelp();
        }
    }

    /// <summary>
    /// With no wait the coroutine runs to its end before StartCoroutine returns, so the in-zone
    /// hint it shows is hidden again by the line below in favour of the incomplete-drift hint.
    /// </summary>
    public void incompleteDriftHelp()
    {
        StartCoroutine(delayDriftInstructions(false));
        UiManager.instance.incompleteDriftHelp.SetActive(true);
        UiManager.instance.inZoneHelp.SetActive(false);
    }

    public void endDriftHelp()
    {
        // The check on postDriftHelp lets this run once per help cycle, until resetHelpUI hides
        // that object again.
        if (!UiManager.instance.postDriftHelp.activeSelf)
        {
            helpRunning = false;
            UiManager.instance.inZoneHelp.SetActive(false);
            UiManager.instance.incompleteDriftHelp.SetActive(false);
            UiManager.instance.driftHelpFinger.SetActive(false);
            // At quarter speed, delayEndHelp's 0.2 s of scaled time lasts about 0.8 s of real
            // time.
            Time.timeScale = 0.25f;
            UiManager.instance.helpBG.SetActive(false);
            UiManager.instance.helpUI.SetActive(true);
            UiManager.instance.postDriftHelp.SetActive(true);

            StartCoroutine(delayEndHelp());
        }
    }

    IEnumerator delayEndHelp()
    {
        yield return new WaitForSeconds(0.2f);
        TweenController.instance.driftHelpEnabled = false;
        CamPathScript.instance.helpEnabled = false;
        Time.timeScale = 1f;

        CamPathScript.instance.stopHelpCam();

        // If the player is still touching, waits another 0.5 s before hiding the help UI.
        if (TweenController.instance.touchpad.Touching)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // When the car has crashed, the help UI stays up and the reset is skipped.
        if (!TweenController.instance.playerCar.carBody.crashed)
        {
            UiManager.instance.helpUI.SetActive(false);
            resetHelpUI();
        }
    }

    /// <summary>
    /// Clears showHelp and re-arms drift help so driftInstructions can prompt again, still within
    /// its four-prompt limit.
    /// </summary>
    void resetHelpUI()
    {
        UiManager.instance.preDriftHelp.SetActive(false);//HelpObjects at level start
        UiManager.instance.inZoneHelp.SetActive(false);
        UiManager.instance.driftHelpFinger.SetActive(false);
        UiManager.instance.incompleteDriftHelp.SetActive(false);
        UiManager.instance.postDriftHelp.SetActive(false);
        showHelp = false;
        TweenController.instance.driftHelpEnabled = true;
        isFirstDrift = true;
    }

    /// <summary>
    /// Unlike drift help, the first call pauses at once with no delay. Later calls toggle the pause
    /// with touch as driftInstructions does.
    /// </summary>
    public void flipInstructions()
    {
        if(!showHelp)
        {
            showHelp = true;
            UiManager.instance.helpBG.SetActive(true);
            UiManager.instance.flipHelpFinger.SetActive(true);
            helpRunning = true;
            Time.timeScale = 0f;
            UiManager.instance.helpUI.SetActive(true);
        }

        if(helpRunning)
        {
            if(TweenController.instance.touchpad.Touching)
            {
                if(flipFingerAnim.enabled == true)
                {
                    flipFingerAnim.enabled = false;
                }
                Time.timeScale = 1f;
            }
            else
            {
                if(flipFingerAnim.enabled == false)
                {
                    flipFingerAnim.enabled = true;
                }
                Time.timeScale = 0f;
            }
        }
    }

    public void endFlipInstructions()
    {
        
        // Acts only while the flip finger is visible, then turns flip help off in TweenController.
        if(UiManager.instance.flipHelpFinger.activeSelf)
        {
            helpRunning = false;
            UiManager.instance.helpBG.SetActive(false);
            UiManager.instance.flipHelpFinger.SetActive(false);
            Time.timeScale = 1f;

            UiManager.instance.helpUI.SetActive(false);
            TweenController.instance.flipHelpEnabled = false;
        }
    }
}
