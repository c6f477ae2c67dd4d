/*
 * Keeps a world clock from 0 to 24 hours and turns it into scene lighting, and also tracks the day
 * number and changes the day scene. WorldTime finds which of four time bands worldTime is in and
 * blends that band's start settings toward the next band's by the fraction of the band that has
 * passed. It applies the blend first to the three global lights and then to every light-tagged
 * child or grandchild of five room groups, each read from its own LightSettings. ChangeTime sets a
 * target some hours ahead and raises changeTime for five seconds, and during that time Update
 * eases worldTime toward the target. When worldTime reaches 24 it wraps to 0 and the target
 * becomes the hours past midnight.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;

public class DayManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first DayManager to wake; any later one leaves Instance pointing at the
    /// first.
    /// </summary>
    public static DayManager Instance;
    /// <summary>
    /// When true, Update applies lighting every frame at the current worldTime without moving the
    /// clock.
    /// </summary>
    [SerializeField] bool update;
    public int currentDay;
    [SerializeField] float startTime = 9f;    
    /// <summary>
    /// Band start hours; nightTime is left at 0, so the bands are 0–8, 8–12, 12–18 and 18–24.
    /// </summary>
    int afternoonTime = 8;
    int dayTime = 12;
    int eveningTime = 18;
    int nightTime;        
    
    public bool changeTime;
    /// <summary>
    /// Target hour for easing; it can go past 24 until WorldTime wraps it.
    /// </summary>
    float newTime;
    /// <summary>
    /// Part of the target past midnight, e.g. 22 + 5 gives newTime 27 and overTime 3.
    /// </summary>
    float overTime;
    [Range(0, 24)][SerializeField] float worldTime;
    [SerializeField] GlobalLight globalLight;
    [Header("x: Rooms, y: Windows, z: Outside")] 
    [SerializeField] Vector3 nightTimeLightIntensity;
    [SerializeField] Vector3 afternoonTimeLightIntensity;
    [SerializeField] Vector3 dayTimeLightIntensity;
    [SerializeField] Vector3 eveningTimeLightIntensity;
    [Header("Light Color")]
    [SerializeField] Color nightTimeLightColor;
    [SerializeField] Color afternoonTimeLightColor;
    [SerializeField] Color dayTimeLightColor;
    [SerializeField] Color eveningTimeLightColor;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Runs in Awake so that currentDay is already set when other objects run their Start.
        UpdateCurrentDay();
    }
    private void Start()
    {
        // Replaces any worldTime set in the inspector, then lights the scene once so it opens
        // correctly even when neither flag is set.
        worldTime = startTime;
        
        WorldTime();
    }

    void Update()
    {
        if (changeTime)
        {
            // Lighting is applied for the current value before it moves, so it lags one frame
            // behind the clock.
            WorldTime();
            // With t = deltaTime the clock covers that fraction of the remaining gap each frame,
            // e.g. at 60 fps about 1/60 of a 4-hour gap (4 minutes) on the first frame. Over five
            // seconds it closes all but roughly e^-5 of the gap, slowing as it nears the target.
            worldTime = Mathf.Lerp(worldTime, newTime, 1f * Time.deltaTime);
        }

        if (update)
        {
            WorldTime();
        }
    }

    /// <summary>
    /// Hands the end of the day to the Day1–Day4 component on the first child, chosen by
    /// currentDay; any other day number does nothing.
    /// </summary>
    public void StartDayEnd()
    {
        if (currentDay == 1)
        {
            transform.GetChild(0).GetComponent<Day1>().StartDayEnd();
        }

        else if (currentDay == 2)
        {
            transform.GetChild(0).GetComponent<Day2>().StartDayEnd();
        }

        else if (currentDay == 3)
        {
            transform.GetChild(0).GetComponent<Day3>().StartDayEnd();
        }

        else if (currentDay == 4)
        {
            transform.GetChild(0).GetComponent<Day4>().StartDayEnd();
        }
    }

    public void ChangeDayScene(int day)
    {
        // Day 3 loads "Day3", whose DayManager then reads 3 back from that name in
        // UpdateCurrentDay.
        SceneManager.LoadScene("Day" + day);
    }

    void UpdateCurrentDay()
    {
        // The char minus '0' gives the digit's value, e.g. "Day3" gives '3' - '0' = 3. Only the
        // last character is read.
        currentDay = SceneManager.GetActiveScene().name.Last() - '0';
    }

    public void ChangeTime(float hours)
    {
        newTime = worldTime + hours;

        // Only a target past midnight records overTime, for WorldTime to use after it wraps.
        if (newTime >= 24)
        {
            overTime = newTime - 24;
        }

        changeTime = true;
        // An earlier call's timer is stopped, so each call eases for its full five seconds.
        StopCoroutine("WaitToDisableChangeTime");
        StartCoroutine("WaitToDisableChangeTime");
    }

    System.Collections.IEnumerator WaitToDisableChangeTime()
    {
        yield return new WaitForSeconds(5f);

        // Easing stops wherever the lerp has got to.
        changeTime = false;
    }

    void WorldTime()
    {
        // At midnight the clock resets and the target is moved to the hours past 24, e.g. 27
        // becomes 3. The frame returns without lighting, and the next call lights the night band.
        if (worldTime >= 24)
        {
            worldTime = 0;
            newTime = overTime;
            return;
        }

        // Bands are tested from latest to earliest, so a time falls into the latest band it has
        // reached, e.g. 14 is in the 12–18 band at fraction (14−12)/(18−12) = 1/3.
        if (worldTime >= eveningTime)
        {
            // The evening band ends on the night settings at 24, the same settings the night band
            // starts from at 0, so lighting stays continuous across midnight.
            GlobalLightIntensitySettings(eveningTimeLightIntensity, nightTimeLightIntensity, eveningTime, 24);
            LightColorSettings(eveningTimeLightColor, nightTimeLightColor, eveningTime, 24);
            AllRoomChangeLight("eveningToNight", eveningTime, 24);
        }

        else if (worldTime >= dayTime)
        {
            GlobalLightIntensitySettings(dayTimeLightIntensity, eveningTimeLightIntensity, dayTime, eveningTime);
            LightColorSettings(dayTimeLightColor, eveningTimeLightColor, dayTime, eveningTime);
            AllRoomChangeLight("dayToEvening", dayTime, eveningTime);
        }           

        else if (worldTime >= afternoonTime)
        {
            GlobalLightIntensitySettings(afternoonTimeLightIntensity, dayTimeLightIntensity, afternoonTime, dayTime);
            LightColorSettings(afternoonTimeLightColor, dayTimeLightColor, afternoonTime, dayTime);
            AllRoomChangeLight("afternoonToDay", afternoonTime, dayTime);
        }

        else if (worldTime >= nightTime)
        {
            GlobalLightIntensitySettings(nightTimeLightIntensity, afternoonTimeLightIntensity, nightTime, afternoonTime);
            LightColorSettings(nightTimeLightColor, afternoonTimeLightColor, nightTime, afternoonTime);
            AllRoomChangeLight("nightToAfternoon", nightTime, afternoonTime);
        }
    }

    /// <summary>
    /// The fraction (worldTime − fromTime)/(toTime − fromTime) is clamped to 0–1 by Vector3.Lerp,
    /// and each vector component drives one global light.
    /// </summary>
    void GlobalLightIntensitySettings(Vector3 fromTimeLightIntensity, Vector3 toTimeLightIntensity, 
        float fromTime, float toTime)
    {
        Vector3 intensity = Vector3.Lerp(fromTimeLightIntensity, toTimeLightIntensity, 
            (worldTime - fromTime) / (toTime - fromTime));

        globalLight.globalLightRooms.intensity = intensity.x;
        globalLight.globalLightWindows.intensity = intensity.y;
        globalLight.globalLightOutside.intensity = intensity.z;
    }

    /// <summary>
    /// All three global lights get one shared color, blended with the same fraction as the
    /// intensity.
    /// </summary>
    void LightColorSettings(Color fromTimeLightColor, Color toTimeLightColor, float fromTime, float toTime)
    {
        Color color = Color.Lerp(fromTimeLightColor, toTimeLightColor, (worldTime - fromTime) / (toTime - fromTime));

        globalLight.globalLightRooms.color = color;
        globalLight.globalLightWindows.color = color;
        globalLight.globalLightOutside.color = color;
    }

    /// <summary>
    /// Returns the child's start intensity for the band in x and its end intensity in y, read from
    /// its LightSettings. An unknown key gives (0, 0).
    /// </summary>
    Vector2 GetIntensity(Transform child, string fromTo)
    {
        float intensityFrom;
        float intensityTo;

        if (fromTo == "nightToAfternoon")
        {
            intensityFrom = child.GetComponent<LightSettings>().nightIntensity;
            intensityTo = child.GetComponent<LightSettings>().afternoonIntensity;
        }

        else if (fromTo == "afternoonToDay")
        {
            intensityFrom = child.GetComponent<LightSettings>().afternoonIntensity;
            intensityTo = child.GetComponent<LightSettings>().dayIntensity;
        }

        else if (fromTo == "dayToEvening")
        {
            intensityFrom = child.GetComponent<LightSettings>().dayIntensity;
            intensityTo = child.GetComponent<LightSettings>().eveningIntensity;
        }

        else if (fromTo == "eveningToNight")
        {
            intensityFrom = child.GetComponent<LightSettings>().eveningIntensity;
            intensityTo = child.GetComponent<LightSettings>().nightIntensity;
        }

        else
        {
            intensityFrom = 0f;
            intensityTo = 0f;
        }

        return new Vector2(intensityFrom, intensityTo);
    }

    /// <summary>
    /// Like GetIntensity, but for colors; an unknown key gives white for both.
    /// </summary>
    void GetColor(Transform child, string fromTo, out Color fromColor, out Color toColor)
    {
        if (fromTo == "nightToAfternoon")
        {
            fromColor = child.GetComponent<LightSettings>().nightColor;
            toColor = child.GetComponent<LightSettings>().afternoonColor;
        }

        else if (fromTo == "afternoonToDay")
        {
            fromColor = child.GetComponent<LightSettings>().afternoonColor;
            toColor = child.GetComponent<LightSettings>().dayColor;
        }

        else if (fromTo == "dayToEvening")
        {
            fromColor = child.GetComponent<LightSettings>().dayColor;
            toColor = child.GetComponent<LightSettings>().eveningColor;
        }

        else if (fromTo == "eveningToNight")
        {
            fromColor = child.GetComponent<LightSettings>().eveningColor;
            toColor = child.GetComponent<LightSettings>().nightColor;
        }

        else
        {
            fromColor = Color.white;
            toColor = Color.white;
        }
    }

    /// <summary>
    /// Searches two levels only: tagged direct children, and tagged children of untagged children.
    /// Children of a tagged light, and deeper lights, are not reached.
    /// </summary>
    void RoomLightIntensitySettings(Transform roomTransform, string fromTo, float fromTime, float toTime)
    {
        foreach (Transform child in roomTransform)
        {
            if (child.CompareTag("Light"))
            {
                Vector2 intensity = GetIntensity(child, fromTo);

                // Mathf.Lerp clamps the same band fraction that the global lights use, so the room
                // lights move in step with them.
                child.GetComponent<Light2D>().intensity = Mathf.Lerp(intensity.x, intensity.y, 
                    (worldTime - fromTime) / (toTime - fromTime));
            }

            else
            {
                if (child.transform.childCount > 0)
                {
                    foreach (Transform subChild in child.transform)
                    {
                        if (subChild.CompareTag("Light"))
                        {
                            Vector2 intensity = GetIntensity(subChild, fromTo);

                            subChild.GetComponent<Light2D>().intensity = Mathf.Lerp(intensity.x, intensity.y,
                                (worldTime - fromTime) / (toTime - fromTime));
                        }
                    }
                }   
            }            
        }
    }

    /// <summary>
    /// Walks the room the same way as RoomLightIntensitySettings but sets color.
    /// </summary>
    void RoomLightColorSettings(Transform roomTransform, string fromTo, float fromTime, float toTime)
    {
        foreach (Transform child in roomTransform)
        {
            Color colorFrom;
            Color colorTo;

            if (child.CompareTag("Light"))
            {
                GetColor(child, fromTo, out colorFrom, out colorTo);

                child.GetComponent<Light2D>().color = Color.Lerp(colorFrom, colorTo,
                    (worldTime - fromTime) / (toTime - fromTime));
            }

            else
            {
                if (child.transform.childCount > 0)
                {
                    foreach (Transform subChild in child.transform)
                    {
                        if (subChild.CompareTag("Light"))
                        {                            
                            GetColor(subChild, fromTo, out colorFrom, out colorTo);

                            subChild.GetComponent<Light2D>().color = Color.Lerp(colorFrom, colorTo,
                                (worldTime - fromTime) / (toTime - fromTime));
                        }
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Updates intensity for all five room groups first, then color for all five, using the same
    /// band key and time range.
    /// </summary>
    void AllRoomChangeLight(string fromTo, float fromTime, float toTime)
    {
        RoomLightIntensitySettings(globalLight.aikaRoomLights.transform, fromTo, fromTime, toTime);
        RoomLightIntensitySettings(globalLight.friedrichRoomLights.transform, fromTo, fromTime, toTime);
        RoomLightIntensitySettings(globalLight.corridorLights.transform, fromTo, fromTime, toTime);
        RoomLightIntensitySettings(globalLight.secondFloorLights.transform, fromTo, fromTime, toTime);
        RoomLightIntensitySettings(globalLight.churchLights.transform, fromTo, fromTime, toTime);
        
        RoomLightColorSettings(globalLight.aikaRoomLights.transform, fromTo, fromTime, toTime);
        RoomLightColorSettings(globalLight.friedrichRoomLights.transform, fromTo, fromTime, toTime);
        RoomLightColorSettings(globalLight.corridorLights.transform, fromTo, fromTime, toTime);
        RoomLightColorSettings(globalLight.secondFloorLights.transform, fromTo, fromTime, toTime);
        RoomLightColorSettings(globalLight.churchLights.transform, fromTo, fromTime, toTime);
    }
}
