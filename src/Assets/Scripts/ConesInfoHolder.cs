/*
 * Holds scene settings: a cone count, defaulting to 12, and a turn-direction flag.
 */
using UnityEngine;

public class ConesInfoHolder : MonoBehaviour
{
    public int totalCones = 12;
    public bool turnRight = true;

}
