using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    public static CanvasManager Instance;

    [SerializeField] private Animator animator;
    [SerializeField] private GameObject dialogueOverlay;
    [SerializeField] private GameObject tasksOverlay;
    [SerializeField] private GameObject menuOverlay;
    [SerializeField] private GameObject textAbove;
    private Canvas dialogueOverlayCanvas;
    private Canvas tasksOverlayCanvas;
    private Canvas textAboveCanvas;

    public bool pause;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Overlays are switched on in Awake so their scripts initialize; the menu is hidden again
        // in Start.
        dialogueOverlay.SetActive(true);
        tasksOverlay.SetActive(true);
        menuOverlay.SetActive(true);
    }

    private void Start()
    {
        menuOverlay.SetActive(false);
        dialogueOverlayCanvas = dialogueOverlay.GetComponent<Canvas>();
        tasksOverlayCanvas = tasksOverlay.GetComponent<Canvas>();
        textAboveCanvas = textAbove.GetComponent<Canvas>();        
    }

    private void Update()
    {
        //a pause option that doesn't work while the playable minigame overlays are on. it also doesn't work while the player is in the controls window
        if (Input.GetKeyDown(KeyCode.Escape) && 
            !MinigameOverlays.Instance.IsActive() &&  !MenuUI.Instance.isInControls)
        {
            Pause();
        }
    }

    public void Pause()
    {
        // A toggle: calling it twice restores the previous state, so the menu's resume button can
        // use the same method.
        pause = !pause;
        menuOverlay.SetActive(pause);
        //disables dialogue, task and textAbove canvases when in pause
        dialogueOverlayCanvas.enabled = !pause;
        tasksOverlayCanvas.enabled = !pause;
        textAboveCanvas.enabled = !pause;
        // Movement is held by the pause flag (PlayerController), so what the game gives back or
        // takes away under the menu is hers when it resumes.
    }
}
