/*
 * Moves the player and the opponent cars along a curve through the path points, each at its own
 * pace, and runs the player's drift, airborne flip and finish logic. Start sums the straight-line
 * length of the path and places every car. Update does nothing until another script sets race; it
 * then advances each car's pathPercentage by speed × pace × deltaTime / pathLength and runs drift,
 * air and finish in that order. Drift zone entry and exit arrive as events from the player's
 * CarPositionStatus; on exit the cones counted in the static countHitCones, which this class only
 * resets, are scored and may fill the boost bar. Finishing and running out of time both write
 * lossCount to PlayerPrefs and change scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TweenController : MonoBehaviour
{
    public static TweenController instance;
    public static int countHitCones;

    [System.Serializable]
    public class TweenCar
    {
        public GameObject car;
        public CarPositionStatus carPos;
        public CarBodyScript carBody;
        public float carSpeed;
        [HideInInspector]
        public float pathPercentage;
        [HideInInspector]
        public float carRank;
        public Text rankCard;
    }

    [System.Serializable]
    public class OppCar : TweenCar
    {
        public Transform lookAtTarget;
        public LookAtTrigger lookAtTargetTrigger;
    }

    public TweenCar playerCar;
    public OppCar[] oppCars;
    [Space]
    public Transform[] path;
    public TouchpadController touchpad;
    public float finishPercentage = 0.9f;

    [HideInInspector]
    public bool race;
    [HideInInspector]
    public bool playerDrifting;
    [HideInInspector]
    public bool driftHelpEnabled;
    [HideInInspector]
    public bool flipHelpEnabled;

    /// <summary>
    /// Read from PlayerPrefs on every access, with 0.5 when nothing is stored.
    /// </summary>
    public float difficulty
    {
        get { return PlayerPrefs.GetFloat("difficulty", 0.5f); }
        set { PlayerPrefs.SetFloat("difficulty", value); }
    }

    float pathLength;
    /// <summary>
    /// Opponents move at half their carSpeed until SpeedUpOpponent sets this to 1.
    /// </summary>
    float opponentPace = 0.5f;
    float boostFactor = 1f;
    float driftSwing = 4f;
    float flipSpeed = 360f;
    int zoneCones;
    int driftNumber;
    bool wasTouching;
    bool finishCamShown;
    bool finished;
    bool lost;

    void Awake()
    {
        instance = this;
        countHitCones = 0;
    }

    void Start()
    {
        for (int i = 1; i < path.Length; i++)
        {
            // A chord length between points, not the curve's length; it turns speed into a share
            // of the path.
            pathLength += Vector3.Distance(path[i - 1].position, path[i].position);
        }
        playerCar.carPos.raycastLength = 2f;
        playerCar.carPos.OnEnteringDriftZone += enteredDriftZone;
        playerCar.carPos.OnExitingDriftZone += exitedDriftZone;
        placeCar(playerCar);
        for (int i = 0; i < oppCars.Length; i++)
        {
            placeCar(oppCars[i]);
        }
    }

    void Update()
    {
        // Computed before the race check, so it is false whenever the race is off.
        playerDrifting = race && touchpad.Touching && playerCar.carPos.IsInDriftZone;
        if (!race)
        {
            return;
        }
        moveCar(playerCar, boostFactor);
        for (int i = 0; i < oppCars.Length; i++)
        {
            moveCar(oppCars[i], opponentPace);
        }
        drift();
        air();
        finish();
    }

    void moveCar(TweenCar tweenCar, float pace)
    {
        // Example: speed 20 at pace 1 on a 400 path at 30 frames a second adds 20/30/400 ≈ 0.00167
        // a frame, so the whole track takes 20 s; the result is capped at 0.9999.
        tweenCar.pathPercentage = Mathf.Min(tweenCar.pathPercentage + tweenCar.carSpeed * pace * Time.deltaTime / pathLength, 0.9999f);
        placeCar(tweenCar);
    }

    void placeCar(TweenCar tweenCar)
    {
        tweenCar.car.transform.position = iTween.PointOnPath(path, tweenCar.pathPercentage);
        // Facing a point 0.001 further along the curve aligns the car with the path.
        tweenCar.car.transform.LookAt(iTween.PointOnPath(path, tweenCar.pathPercentage + 0.001f));
    }

    void drift()
    {
        CarBodyScript carBody = playerCar.carBody;
        carBody.isDrifting = playerDrifting;
        Transform mainParent = carBody.carMainParent.transform;
        // While drifting, the body slides toward actualTurnDirection × 4 in x at 8 units a second,
        // and it slides back to 0 when not drifting.
        float side = playerDrifting ? carBody.actualTurnDirection * driftSwing : 0f;
        mainParent.localPosition = new Vector3(Mathf.MoveTowards(mainParent.localPosition.x, side, driftSwing * 2f * Time.deltaTime), mainParent.localPosition.y, mainParent.localPosition.z);

        if (driftHelpEnabled && playerCar.carPos.IsInDriftZone)
        {
            HelpHandler.instance.driftInstructions();
            // Letting go of the touchpad inside a zone while help is on shows the incomplete-drift
            // help; wasTouching holds the previous frame's state.
            if (wasTouching && !touchpad.Touching)
            {
                HelpHandler.instance.incompleteDriftHelp();
            }
        }
        wasTouching = touchpad.Touching;
    }

    void enteredDriftZone(Transform camPoint, int totalCones, bool turnRight)
    {
        countHitCones = 0;
        zoneCones = totalCones;
        if (driftHelpEnabled)
        {
            StartCoroutine(HelpHandler.instance.helpBeforeDriftZone());
        }
    }

    void exitedDriftZone()
    {
        // Example: 3 hits out of 5 cones gives 60; the value never goes above 100.
        float percentage = Mathf.Min(countHitCones * 100f / zoneCones, 100f);
        driftNumber++;
        TimeBarController.instance.driftPercentEffect(percentage, driftNumber);
        if (percentage >= 100f)
        {
            StartCoroutine(CamPathScript.instance.perfectDriftBlast());
            SoundManager.PlaySfx(SoundManager.instance.Fx_Perfect);
        }
        else
        {
            StartCoroutine(CamPathScript.instance.ImperfectDriftBlast());
        }
        // With the default difficulty of 0.5 the threshold is 0.375, so 2 hits out of 5 (40%)
        // already fill the boost.
        if (percentage / 100f >= difficulty * 0.75f)
        {
            BoostController.instance.fillBoost();
        }
        if (driftHelpEnabled)
        {
            HelpHandler.instance.endDriftHelp();
        }
    }

    void air()
    {
        CarPositionStatus carPos = playerCar.carPos;
        Transform rollPivot = playerCar.carBody.carModel_RollPivot.transform;
        // No ground within raycastLength (2, set in Start) below the body counts as airborne;
        // airTime restarts on the first frame in the air.
        if (!Physics.Raycast(playerCar.carBody.carMainParent.transform.position, Vector3.down, carPos.raycastLength))
        {
            if (!carPos.carInAir)
            {
                carPos.carInAir = true;
                carPos.airTime = 0f;
            }
            carPos.airTime += Time.deltaTime;
            if (touchpad.Touching && carPos.allowFlip)
            {
                // The roll pivot turns at 360° a second while the player holds the touchpad and
                // allowFlip is set.
                rollPivot.Rotate(new Vector3(flipSpeed * Time.deltaTime, 0f, 0f), Space.Self);
            }
            if (flipHelpEnabled)
            {
                HelpHandler.instance.flipInstructions();
            }
        }
        else if (carPos.carInAir)
        {
            carPos.carInAir = false;
            carPos.carLanded(carPos.airTime);
            // On landing the roll is reset after carLanded gets the total air time.
            rollPivot.localRotation = Quaternion.identity;
            if (flipHelpEnabled)
            {
                HelpHandler.instance.endFlipInstructions();
            }
        }
    }

    void finish()
    {
        // The finish camera is shown once, when the player passes 0.89 of the path.
        if (!finishCamShown && playerCar.pathPercentage > finishPercentage - 0.01f)
        {
            finishCamShown = true;
            CamPathScript.instance.showFinishCam();
        }
        if (!finished && playerCar.carPos.trackFinished)
        {
            finished = true;
            LevelManager.instance.levelComplete();
            StartCoroutine(CamPathScript.instance.PlayScorePS());
            PlayerPrefs.SetInt("lossCount", 0);
            // Invoke calls advanceToNextLevel by name after 3 s, so renaming that method breaks
            // the call.
            Invoke("advanceToNextLevel", 3f);
        }
    }

    void advanceToNextLevel()
    {
        LevelManager.instance.advanceToNextLevel();
    }

    public IEnumerator outOfTime()
    {
        // Only the first call counts: later calls end at once.
        if (lost)
        {
            yield break;
        }
        lost = true;
        race = false;
        PlayerPrefs.SetInt("lossCount", PlayerPrefs.GetInt("lossCount", 0) + 1);
        yield return new WaitForSeconds(1f);
        // Reloads the current level's scene.
        SceneManager.LoadScene("Level" + LevelManager.instance.CurrentLevel);
    }

    public void boostPlayer(bool boost)
    {
        // Boost speeds the player up by half; it does not affect opponents.
        boostFactor = boost ? 1.5f : 1f;
    }

    public void SpeedUpOpponent()
    {
        opponentPace = 1f;
    }
}
