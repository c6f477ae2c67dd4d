/*
 * Holds inspector-set light intensities and colours for night, afternoon, day and evening, with no
 * behaviour.
 */
using UnityEngine;

public class LightSettings : MonoBehaviour
{
    public float nightIntensity;
    public float afternoonIntensity;
    public float dayIntensity;
    public float eveningIntensity;

    public Color nightColor;
    public Color afternoonColor;
    public Color dayColor;
    public Color eveningColor;
}
