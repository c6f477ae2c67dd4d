using UnityEngine;

/// <summary>
/// The pause menu; its Controls and Back buttons open and close the controls window.
/// </summary>
public class MenuUI : MonoBehaviour
{
    public static MenuUI Instance;

    public bool isInControls;
    [SerializeField] private GameObject controlsWindow;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowControls(bool show)
    {
        isInControls = show;
        controlsWindow.SetActive(show);
    }
}
