/*
 * Holds a double-mass flag and a static instance that Start sets.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour
{
    public static PowerupManager instance;
    public bool isDoubleMass = false;

    // Use this for initialization
    void Start ()
    {
        instance = this;
    }

}
