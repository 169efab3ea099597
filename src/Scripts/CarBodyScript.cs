/*
 * Animates the player car's visible body: wheel spin, body pitch taken from wheel pivot heights,
 * and rear drift particles and skid trails. isDrifting is read by Update and LateUpdate and set
 * back to false at the end of every LateUpdate, so any code driving it must set it again each
 * frame. Start caches pivot positions, spawns the particle copies and turns the wheel colliders
 * off. Other code can re-enable the colliders, re-skin the car or set the crashed flag to freeze
 * wheel motion.
 */
using UnityEngine;

public class CarBodyScript : MonoBehaviour
{
    public GameObject carMainParent;
    [Space]
    public GameObject carModel_DriftPivot;
    public GameObject carModel_RollPivot, carModel_LeftRollPivot, carModel_RightRollPivot;
    [Space]
    public GameObject wheel_FrontLeft, wheel_FrontRight, wheel_RearLeft, wheel_RearRight;

    [Space]
    public Transform pivot_FrontLeft;
    /// <summary>
    /// Pivot rest positions recorded in Start, before any animation moves them.
    /// </summary>
    [HideInInspector]
    public Vector3 pivot_FrontLeft_LocalPos;
    public Transform pivot_FrontRight;
    [HideInInspector]
    public Vector3 pivot_FrontRight_LocalPos;
    public Transform pivot_RearLeft;
    [HideInInspector]
    public Vector3 pivot_RearLeft_LocalPos;
    public Transform pivot_RearRight;
    [HideInInspector]
    public Vector3 pivot_RearRight_LocalPos;

    [Space]
    public Transform parent_FrontLeft;
    public Transform parent_FrontRight;
    public Transform parent_RearLeft;
    public Transform parent_RearRight;

    [Space]
    public Transform wheelsAndBody_RearPivot;
    public Transform wheelsAndBody_FrontPivot;

    [Space]
    public Transform body_RearPivot;
    public Transform body_FrontPivot;

    [Space]
    public GameObject mainBody;

    [Space]
    public GameObject driftParticles;

    [Space]
    public GameObject rearLeft_Skidtrail;
    public GameObject rearRight_Skidtrail;
    [Space]
    [HideInInspector]
    public GameObject rearLeft_driftParticles;
    [HideInInspector]
    public GameObject rearRight_driftParticles;

    [HideInInspector]
    public bool isDrifting;

    /// <summary>
    /// Set to true elsewhere; it stops wheel spin and body pitch in Update.
    /// </summary>
    [HideInInspector]
    public bool crashed;

    private MeshCollider wheelMesh_FrontLeft, wheelMesh_FrontRight, wheelMesh_RearLeft, wheelMesh_RearRight;

    /// <summary>
    /// Not read in this class.
    /// </summary>
    [HideInInspector]
    public int actualTurnDirection;

    public bool allowPrints;

    /// <summary>
    /// Expects each rear pivot to have at least one child, since GetChild(0) is read without a
    /// count check.
    /// </summary>
    void Start()
    {
        //store the local position of each wheel pivot
        pivot_FrontLeft_LocalPos = pivot_FrontLeft.localPosition;
        pivot_FrontRight_LocalPos = pivot_FrontRight.localPosition;
        pivot_RearLeft_LocalPos = pivot_RearLeft.localPosition;
        pivot_RearRight_LocalPos = pivot_RearRight.localPosition;

        //Assign the drifting particles for wheels and turn them off for now
        rearLeft_driftParticles = Instantiate(driftParticles, Vector3.zero, driftParticles.transform.rotation);
        rearLeft_driftParticles.transform.parent = pivot_RearLeft;
        // The prefab's world position is reused as the copy's local offset under the wheel pivot.
        rearLeft_driftParticles.transform.localPosition = driftParticles.transform.position;
        rearLeft_driftParticles.SetActive(false);
        rearRight_driftParticles = Instantiate(driftParticles, Vector3.zero, driftParticles.transform.rotation);
        rearRight_driftParticles.transform.parent = pivot_RearRight;
        rearRight_driftParticles.transform.localPosition = driftParticles.transform.position;
        rearRight_driftParticles.SetActive(false);
        //assign the skid trail too
        rearLeft_Skidtrail = (pivot_RearLeft.GetChild(0).gameObject.name.Contains("Skid")) ? pivot_RearLeft.GetChild(0).gameObject : null;
        rearRight_Skidtrail = (pivot_RearRight.GetChild(0).gameObject.name.Contains("Skid")) ? pivot_RearRight.GetChild(0).gameObject : null;

        isDrifting = false;
        crashed = false;

        wheelMesh_FrontLeft = wheel_FrontLeft.GetComponent<MeshCollider>();
        wheelMesh_FrontRight = wheel_FrontRight.GetComponent<MeshCollider>();
        wheelMesh_RearLeft = wheel_RearLeft.GetComponent<MeshCollider>();
        wheelMesh_RearRight = wheel_RearRight.GetComponent<MeshCollider>();
        // Wheel colliders start disabled; callers turn them on through switchOnWheelCollider.
        switchOnWheelCollider(false);
        allowPrints = false;
    }

    void Update()
    {
        if (TweenController.instance.race && !crashed)
        {
            rotateWheels();
            checkWheelPos();
        }

    }

    void LateUpdate()
    {
        if (TweenController.instance.race)
        {
            checkIfDrifting();
        }
        // Clearing the flag after checkIfDrifting means particles shut off on the first frame it
        // isn't set again.
        isDrifting = false;
    }

    /// <summary>
    /// Reading .material gives each renderer its own material instance, and the given material's
    /// properties are copied into the body and all four wheels.
    /// </summary>
    public void setCarMat(Material material)
    {
        mainBody.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_FrontLeft.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_FrontRight.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_RearLeft.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_RearRight.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
    }

    /// <summary>
    /// Spin is a fixed angle per frame scaled by timeScale rather than deltaTime: 20 degrees per
    /// frame, or 1200 degrees per second at 60 fps, with the rear wheels at 50 while drifting.
    /// </summary>
    public void rotateWheels()
    {
        wheel_FrontLeft.transform.Rotate(new Vector3(-20 * Time.timeScale, 0, 0), Space.Self);
        wheel_FrontRight.transform.Rotate(new Vector3(-20 * Time.timeScale, 0, 0), Space.Self);
        float rearSpeed = -20;
        if (isDrifting)
        {
            rearSpeed = -50;
        }
        wheel_RearLeft.transform.Rotate(new Vector3(rearSpeed * Time.timeScale, 0, 0), Space.Self);
        wheel_RearRight.transform.Rotate(new Vector3(rearSpeed * Time.timeScale, 0, 0), Space.Self);
    }

    public void switchOnWheelCollider(bool onOrOff)
    {
        wheelMesh_FrontLeft.enabled = onOrOff;
        wheelMesh_FrontRight.enabled = onOrOff;
        wheelMesh_RearLeft.enabled = onOrOff;
        wheelMesh_RearRight.enabled = onOrOff;
    }

    /// <summary>
    /// Pitches the body from how far the wheel pivots rise above -0.3 local y, easing at 10 times
    /// deltaTime per frame.
    /// </summary>
    void checkWheelPos()
    {
        if (pivot_RearLeft.localPosition.y > -0.3f)
        {
            // Rear-left pivot at y = -0.1 gives a front pitch of 4 + 0.2 * 10 = 6 degrees.
            body_FrontPivot.localRotation = Quaternion.Slerp(body_FrontPivot.localRotation, Quaternion.Euler(4 + (pivot_RearLeft.localPosition.y + 0.3f) * 10, body_FrontPivot.localEulerAngles.y, body_FrontPivot.localEulerAngles.z), 10 * Time.deltaTime);
        }
        else if (body_FrontPivot.localEulerAngles.x > 0)
        {
            body_FrontPivot.localRotation = Quaternion.Slerp(body_FrontPivot.localRotation, Quaternion.identity, 10 * Time.deltaTime);
        }
        if (pivot_FrontRight.localPosition.y > -0.3f)
        {
            // Front-right pivot at y = -0.1 gives a rear pitch of -4 + 0.2 * -10 = -6 degrees.
            body_RearPivot.localRotation = Quaternion.Slerp(body_RearPivot.localRotation, Quaternion.Euler(-4 + (pivot_FrontRight.localPosition.y + 0.3f) * -10, body_RearPivot.localEulerAngles.y, body_RearPivot.localEulerAngles.z), 10 * Time.deltaTime);
        }
        else if (body_RearPivot.localEulerAngles.x > 0)
        {
            body_RearPivot.localRotation = Quaternion.Slerp(body_RearPivot.localRotation, Quaternion.identity, 10 * Time.deltaTime);
        }
    }

    void checkIfDrifting()
    {
        if (allowPrints)
            print("drifting : " + isDrifting);
        if (isDrifting)
        {
            // The left particle object stands for both sides, so both are toggled only when the
            // state changes.
            if (!rearLeft_driftParticles.activeSelf)
            {
                rearLeft_driftParticles.SetActive(true);
                rearRight_driftParticles.SetActive(true);
            }
            if (rearLeft_Skidtrail)
                rearLeft_Skidtrail.SetActive(true);
            if (rearRight_Skidtrail)
                rearRight_Skidtrail.SetActive(true);
        }
        else
        {
            if (rearLeft_driftParticles.activeSelf)
            {
                rearLeft_driftParticles.SetActive(false);
                rearRight_driftParticles.SetActive(false);
            }
            if (rearLeft_Skidtrail)
                rearLeft_Skidtrail.SetActive(false);
            if (rearRight_Skidtrail)
                rearRight_Skidtrail.SetActive(false);
        }
    }
}
