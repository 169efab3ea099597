/*
 * Drives the race camera rig: before the start it drifts the camera between preset local points,
 * then places the rig on a waypoint path and keeps the camera behind the player car. Each frame
 * Update maps the car's path progress onto the waypoint path, and LateUpdate moves the rig there.
 * A crash overrides this with a follow on the car body, and help mode detaches the camera to chase
 * the target itself. Countdown, help and finish views change the camera's parent and ease it back
 * with iTween. Several of these steps chain through iTween oncomplete callbacks and delayed
 * coroutines. The class also toggles the drift map camera and short effect objects, and plays
 * sound and haptics when the car lands.
 */
using UnityEngine;
using System.Collections;

public class CamPathScript : MonoBehaviour
{
    /// <summary>
    /// Horizontal offset in world units behind the follow point; the countdown uses 1.5 times this
    /// value.
    /// </summary>
    public float distance = 5;
    public float height = 5;
    /// <summary>
    /// Multiplied by deltaTime to get the per-frame fraction of yaw catch-up in the follow modes.
    /// </summary>
    public float rotationDamping = 1;
    public float heightDamping = 6;
    /// <summary>
    /// Set in Awake so other scripts can reach the single camera rig.
    /// </summary>
    public static CamPathScript instance;
    public GameObject perfectBlast;
    [Space]
    public Transform[] camWaypoints;
    [Space]
    public Transform mainCamTransform;
    [Space]
    public Transform target;
    /// <summary>
    /// Smoothed yaw kept between frames by mainCamFollow, so the rig turns gradually rather than
    /// snapping to the car's heading.
    /// </summary>
    private float wantedRotationAngle;
    /// <summary>
    /// Point on the waypoint path that matches the car's progress; Update recomputes it each frame.
    /// </summary>
    private Vector3 targetPos;
    [HideInInspector]
    public bool helpEnabled;
    [Space]
    public Transform driftMapCam;

    /// <summary>
    /// Five local camera positions for the pre-race drift; the last one is randomised once per
    /// scene load.
    /// </summary>
    private Vector3[] lookPoints;
    private Vector3 toPoint;
    /// <summary>
    /// Index of the current intro point, so changeToPoint never picks the same one twice in a row.
    /// </summary>
    private int currentToPoint = 0;
    private Transform finishPoint;
    /// <summary>
    /// While true, LateUpdate repositions the rig; the countdown clears it so its tween isn't
    /// overwritten.
    /// </summary>
    private bool normalFollow;

    private Transform crashTarget;

    public GameObject incompleteDriftEff;
    public GameObject setScoreParticleSystem;

    [HideInInspector]
    public bool isCameraReset;

    void Awake()
    {
        instance = this;
        helpEnabled = false;
        normalFollow = true;

        lookPoints = new Vector3[5];
        lookPoints[0] = new Vector3(5, 3, 10);
        lookPoints[1] = new Vector3(2, 0.5f, 0);
        lookPoints[2] = new Vector3(-4.75f, 3, 9);
        lookPoints[3] = new Vector3(-5, -0.25f, 2.7f);
        // Random.Range with float bounds includes both ends, so this point lies anywhere in the
        // given box.
        lookPoints[4] = new Vector3(Random.Range(-6f, 6f), Random.Range(1f, 5f), Random.Range(-2.5f, 10f));

        driftMapCam.gameObject.SetActive(false);

        if (incompleteDriftEff)
        {
            incompleteDriftEff.SetActive(false);
        }
        if (setScoreParticleSystem)
        {
            setScoreParticleSystem.SetActive(false);
        }

    }

    float pathPercentage;

    /// <summary>
    /// Runs as a coroutine, so the car lookups and event subscriptions happen one second after the
    /// scene starts; until then crashTarget is null and crashCamFollow returns early.
    /// </summary>
    IEnumerator Start()
    {
        wantedRotationAngle = 0;
        pathPercentage = 0f;
        // Needs an object tagged FinishCam in the scene, because .transform is read straight from
        // the lookup result.
        finishPoint = GameObject.FindGameObjectWithTag("FinishCam").transform;
        // Picks the first intro target before Update starts issuing tweens toward it.
        changeToPoint();
        perfectBlast.SetActive(false);
        yield return new WaitForSeconds(1f);
        crashTarget = TweenController.instance.playerCar.carBody.carMainParent.transform;
        TweenController.instance.playerCar.carPos.OnEnteringDriftZone += turnOn_DriftMapCam;
        TweenController.instance.playerCar.carPos.OnExitingDriftZone += turnOff_DriftMapCam;
        TweenController.instance.playerCar.carPos.OnCarLanding += playerLanded;
    }

    void OnDrawGizmos()
    {
        iTween.DrawPath(camWaypoints, Color.green);
    }

    void Update()
    {

        // Reissues the intro tween each frame until the race starts; when a tween completes, its
        // oncomplete callback changeToPoint picks the next point.
        if (!UiManager.instance.startRace && normalFollow)
        {
            initialCamTransitions();
        }

        // Wraps progress on later laps back into the path range, e.g. 1.25 becomes 0.25.
        pathPercentage = TweenController.instance.playerCar.pathPercentage % 1;
        targetPos = iTween.PointOnPath(camWaypoints, pathPercentage);

    }

    void initialCamTransitions()
    {
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", toPoint,
            "looktarget", target.parent, "looktime", 0.5f, "islocal", true, "time", 20f, "easetype", iTween.EaseType.linear,
             "oncomplete", "changeToPoint", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Called for the countdown; it hands camera motion from the intro drift to a move behind the
    /// car.
    /// </summary>
    public void countDownCam()
    {
        iTween.Stop(mainCamTransform.gameObject);
        // Stops LateUpdate's follow so the rig tween below is not overwritten each frame.
        normalFollow = false;
        // The target sits 1.5 times distance behind the car (7.5 units with distance 5), at the
        // same height mainCamFollow would use.
        Vector3 towardsTheCar = target.position - target.forward * distance * 1.5f;
        towardsTheCar = new Vector3(towardsTheCar.x, (targetPos.y + height), towardsTheCar.z);
        // Moving the rig onto the camera and zeroing the child's local pose keeps the camera's
        // world position unchanged, so the hand-off shows no jump.
        transform.position = mainCamTransform.position;
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.localEulerAngles = Vector3.zero;
        iTween.MoveTo(gameObject, iTween.Hash("position", towardsTheCar, "islocal", true,
               "delay", 0f, "time", 0.5f, "looktarget", target, "looktime", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", new Vector3(2f, -0.75f, 2.25f),
            "looktarget", target.parent, "looktime", 0.05f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "resetToNormalCam", "oncompletetarget", gameObject));

    }

    /// <summary>
    /// Reached through the countdown tween's oncomplete. Detaching the camera first lets the rig
    /// jump back to the follow position while the view stays still.
    /// </summary>
    public void resetToNormalCam()
    {
        mainCamTransform.parent = transform.parent;
        normalFollow = true;
        StartCoroutine(delayCamChange());
    }

    /// <summary>
    /// Re-attaches the camera after 0.15 s. Its position eases to the rig over 2 s, and its
    /// rotation resets from 1 s to 2.5 s. The flag is set and opponents sped up 1.75 s after
    /// resetToNormalCam runs.
    /// </summary>
    IEnumerator delayCamChange()
    {
        yield return new WaitForSeconds(0.15f);
        mainCamTransform.parent = transform;
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero, "looktarget", target.parent, "looktime", 1f, "islocal", true, "time", 2f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 1f, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1.6f);
        isCameraReset = true;
        TweenController.instance.SpeedUpOpponent();
    }

    /// <summary>
    /// Used as the intro tween's oncomplete. Random.Range with int bounds excludes 5, so the index
    /// is 0 to 4; since currentToPoint starts at 0, the first pick is 1 to 4.
    /// </summary>
    void changeToPoint()
    {
        if (!UiManager.instance.startRace)
        {
            int randNum;
            do
            {
                randNum = Random.Range(0, 5);
            }
            while (randNum == currentToPoint);
            toPoint = lookPoints[randNum];
            currentToPoint = randNum;
        }
    }

    void LateUpdate()
    {
        // A crash takes priority over both follow modes, and the normal and help follows can run
        // in the same frame.
        if (!TweenController.instance.playerCar.carBody.crashed)
        {
            if (normalFollow)
            {
                mainCamFollow();
            }
            if (helpEnabled)
            {
                helpCamFollow();
            }
        }
        else
        {
            crashCamFollow();
        }
    }

    /// <summary>
    /// Places the rig distance units behind targetPos along the smoothed yaw. With heightDamping 6
    /// at 60 fps, the height closes about 10% of the gap to targetPos.y + height each frame.
    /// </summary>
    void mainCamFollow()
    {
        wantedRotationAngle = Mathf.LerpAngle(wantedRotationAngle, target.eulerAngles.y, rotationDamping * Time.deltaTime);
        float wantedHeight = targetPos.y + height;
        float currentHeight = transform.position.y;
        currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        Quaternion currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);
        // Position is built from the path point, not from the car, so the rig stays on the
        // waypoint path while LookAt keeps the car in view.
        transform.position = targetPos;
        transform.position -= currentRotation * (Vector3.forward * distance);
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        transform.LookAt(target);
    }

    /// <summary>
    /// Moves the detached camera itself to 12 units behind the target and 2 units above it. Yaw and
    /// height smoothing use unscaled time at half rate, so they keep the same real-time pace under
    /// any time scale.
    /// </summary>
    void helpCamFollow()
    {
        if (!target)
            return;
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + 2;
        float currentRotationAngle = mainCamTransform.eulerAngles.y;
        float currentHeight = mainCamTransform.position.y;
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.unscaledDeltaTime * 0.5f);
        currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight, heightDamping * Time.unscaledDeltaTime * 0.5f);
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        Vector3 wantedPosition = target.position;
        wantedPosition -= currentRotation * Vector3.forward * 12f;
        wantedPosition = new Vector3(wantedPosition.x, currentHeight, wantedPosition.z);
        // This final blend uses scaled deltaTime, so with timeScale 0 the camera holds its
        // position while still turning to face the target.
        mainCamTransform.position = Vector3.Lerp(mainCamTransform.position, wantedPosition, Time.deltaTime * 10f);
        mainCamTransform.LookAt(target);
    }

    /// <summary>
    /// Follows the car body after a crash, using unscaled time throughout, so the speed of the
    /// chase does not change with the time scale.
    /// </summary>
    void crashCamFollow()
    {
        if (!crashTarget)
            return;
        float wantedRotationAngle = crashTarget.eulerAngles.y;
        float wantedHeight = crashTarget.position.y + height;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.unscaledDeltaTime);
        currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight, heightDamping * Time.unscaledDeltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        Vector3 wantedPosition = crashTarget.position;
        wantedPosition -= currentRotation * Vector3.forward * distance;
        wantedPosition = new Vector3(wantedPosition.x, currentHeight, wantedPosition.z);

        transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.unscaledDeltaTime);
        Quaternion lookTargetRot = Quaternion.LookRotation(crashTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookTargetRot, Time.unscaledDeltaTime);
    }


    /// <summary>
    /// Zeroing the local position before unparenting leaves the camera exactly at the rig's
    /// position when help mode begins.
    /// </summary>
    public void showHelpCam()
    {
        iTween.Stop(mainCamTransform.gameObject);
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.parent = transform.parent;
        helpEnabled = true;
    }

    /// <summary>
    /// Re-attaches the camera and eases it back to the rig's origin, with the rotation reset
    /// starting after the 1 s move.
    /// </summary>
    public void stopHelpCam()
    {
        helpEnabled = false;
        mainCamTransform.parent = transform;
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero,
            "looktarget", target.parent, "looktime", 0.5f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 1f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// Parents the camera to the FinishCam point. MoveFrom starts it at the given local offset and
    /// brings it to zero, and the time scale is raised to 1.5 for the approach.
    /// </summary>
    public void showFinishCam()
    {
        mainCamTransform.parent = finishPoint;
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.localEulerAngles = Vector3.zero;
        iTween.MoveFrom(mainCamTransform.gameObject, iTween.Hash("position", new Vector3(-0.5f, 0.1f, 0.15f),
            "looktarget", target.parent, "looktime", 0.5f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "delayFinishLook", "oncompletetarget", gameObject));
        Time.timeScale = 1.5f;
    }

    /// <summary>
    /// Called by name through the finish tween's oncomplete. It restarts itself every frame until
    /// the race flag clears, then sets the time scale back to 1.
    /// </summary>
    public IEnumerator delayFinishLook()
    {
        yield return new WaitForSeconds(0);
        if (TweenController.instance.race)
        {
            if (!TweenController.instance.playerCar.carPos.trackFinished)
            {
                mainCamTransform.LookAt(target.parent);
            }
            // Bands are relative to finishPercentage; with 0.98, progress above 0.98 heads back to
            // 1, 0.9775 to 0.98 eases to 0.25, 0.975 to 0.9775 moves to 0.5, and anything lower
            // keeps the current scale.
            if (TweenController.instance.playerCar.pathPercentage > (TweenController.instance.finishPercentage))
            {
                Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1, 5 * Time.deltaTime);
            }
            else if (TweenController.instance.playerCar.pathPercentage > (TweenController.instance.finishPercentage - 0.0025f))
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.25f, 5 * Time.deltaTime);
            }
            else if (TweenController.instance.playerCar.pathPercentage > (TweenController.instance.finishPercentage - 0.005f))
            {
                Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0.5f, 5 * Time.deltaTime);
            }
            StartCoroutine(delayFinishLook());

        }
        else
        {
            Time.timeScale = 1;
        }

    }

    /// <summary>
    /// Handler for the car's drift-zone entry; it snaps the drift map camera onto the supplied
    /// point, with no local offset or rotation, before showing it.
    /// </summary>
    void turnOn_DriftMapCam(Transform camPoint, int coins, bool direction)
    {
        driftMapCam.parent = camPoint;
        driftMapCam.localPosition = Vector3.zero;
        driftMapCam.localEulerAngles = Vector3.zero;
        driftMapCam.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the drift map camera 0.2 s after the car leaves the zone.
    /// </summary>
    public void turnOff_DriftMapCam()
    {
        StartCoroutine(delayMapOff());
    }

    public void playerLanded()
    {
        SoundManager.PlaySfx(SoundManager.instance.Fx_Land);
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
    }

    IEnumerator delayMapOff()
    {
        yield return new WaitForSeconds(0.2f);
        driftMapCam.gameObject.SetActive(false);
    }

    /// <summary>
    /// Coroutine for callers to start; it shows the perfect-drift effect for one scaled second.
    /// </summary>
    public IEnumerator perfectDriftBlast()
    {
        perfectBlast.SetActive(true);
        yield return new WaitForSeconds(1);
        perfectBlast.SetActive(false);
    }

    /// <summary>
    /// Shows the score effect for two seconds, and does nothing when the object isn't assigned.
    /// </summary>
    public IEnumerator PlayScorePS()
    {
        if (setScoreParticleSystem)
        {
            setScoreParticleSystem.SetActive(true);
            yield return new WaitForSeconds(2);
            setScoreParticleSystem.SetActive(false);
        }
    }

    public IEnumerator ImperfectDriftBlast()
    {
        if (incompleteDriftEff)
        {
            incompleteDriftEff.SetActive(true);
            yield return new WaitForSeconds(1);
            incompleteDriftEff.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the three handlers that Start added to the player car's events.
    /// </summary>
    void OnDestroy()
    {
        TweenController.instance.playerCar.carPos.OnEnteringDriftZone -= turnOn_DriftMapCam;
        TweenController.instance.playerCar.carPos.OnExitingDriftZone -= turnOff_DriftMapCam;
        TweenController.instance.playerCar.carPos.OnCarLanding -= playerLanded;
    }
}
