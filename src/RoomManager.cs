using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The AudioManager source slots of one area's ambience, by the name of the area's trigger.
/// </summary>
[System.Serializable]
public class AreaAmbience
{
    public string areaName;
    public int[] soundsSourceIndexes;
}

/// <summary>
/// Unmutes an area's ambience while the player is in the area and mutes it when they leave. A
/// slot that another area she is in still uses stays on, whatever order the enter and exit come.
/// </summary>
public class RoomManager : MonoBehaviour
{
    [SerializeField] private AreaAmbience[] areas;
    private readonly List<string> areasIn = new List<string>();

    public void RoomEntered(string roomName, bool entered)
    {
        MuteArea(roomName, !entered);
    }

    public void OutsideEntered(string outsideName, bool entered)
    {
        MuteArea(outsideName, !entered);
    }

    public void CaveEntered(string caveName, bool entered)
    {
        MuteArea(caveName, !entered);
    }

    private void MuteArea(string areaName, bool mute)
    {
        if (mute)
        {
            areasIn.Remove(areaName);
        }
        else
        {
            areasIn.Add(areaName);
        }

        foreach (AreaAmbience area in areas)
        {
            if (area.areaName == areaName)
            {
                foreach (int soundsSourceIndex in area.soundsSourceIndexes)
                {
                    AudioManager.Instance.MuteAudioSource(soundsSourceIndex, mute && !IsUsed(soundsSourceIndex));
                }
            }
        }
    }

    private bool IsUsed(int soundsSourceIndex)
    {
        return areas.Any(area => areasIn.Contains(area.areaName) && area.soundsSourceIndexes.Contains(soundsSourceIndex));
    }
}
