using UnityEngine;

/// <summary>
/// Parent of the minigame overlays (candles, books, medicine, prayer); tells whether one is open.
/// </summary>
public class MinigameOverlays : MonoBehaviour
{
    public static MinigameOverlays Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public bool IsActive()
    {
        foreach (Transform overlay in transform)
        {
            if (overlay.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }
}
