/*
 * Tracks whether this object is in a drift zone: touching a start-zone trigger sets a public flag,
 * and touching an end-zone trigger clears it one second later.
 */
using UnityEngine;

public class LookAtTrigger : MonoBehaviour
{
    public bool isNearDriftZone;

    // Start is called before the first frame update
    void Start()
    {
        isNearDriftZone = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("StartDriftZone"))
        {
            isNearDriftZone = true;
        }
        if (other.CompareTag("EndDriftZone"))
        {
            // Invoke looks up EndDriftZone by name, so renaming that method breaks the delayed
            // reset.
            Invoke("EndDriftZone", 1f);
        }
    }

    void EndDriftZone()
    {
        isNearDriftZone = false;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("StartDriftZone"))
        {
            isNearDriftZone = true;
        }
        if (other.CompareTag("EndDriftZone"))
        {
            // This runs on each physics step while overlapping, so a new one-second clear is
            // scheduled each time.
            Invoke("EndDriftZone", 1f);
        }
    }
}
