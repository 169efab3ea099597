/*
 * Keeps a camera point and copies the cone count from a ConesInfoHolder at Start.
 */
using UnityEngine;

public class DriftZoneCam : MonoBehaviour
{
    public Transform camPoint;
    [HideInInspector]
    public int totalCones;
    public ConesInfoHolder conesInfoHolder;

    void Start()
    {
        totalCones = conesInfoHolder.totalCones;
    }
}
