/*
 * Moves the player between two places in a scene. EnterDoor starts the transition animation by
 * setting its teleportTransition bool and plays a door or stairs sound chosen by tag.
 * TeleportPlayer puts the player at the location object with camera lerp switched off. Start must
 * run before EnterDoor, because it caches the TransitionAnimator that EnterDoor uses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door : MonoBehaviour
{
    [SerializeField] private GameObject player, location;

    private bool inRange;

    public KeyCode key;

    public bool needItemToEnter;
    public string itemToEnter;
    public DialogueTrigger dialogueTrigger;

    [SerializeField] private GameObject transitionAnimatorObj;
    private TransitionAnimator transitionAnimator;
    
    void Start()
    {
        transitionAnimator = transitionAnimatorObj.GetComponent<TransitionAnimator>();
    }

    public void EnterDoor()
    {
        transitionAnimator.animator.SetBool("teleportTransition", true);
        
        // An object tagged neither Door nor Stairs still runs the transition, but no sound plays.
        if (gameObject.CompareTag("Door"))
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.door, 1, 0.6f);
        }
        else if (gameObject.CompareTag("Stairs"))
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.stairs, 1, 0.5f);
        }
    }

    public void TeleportPlayer()
    {
        // Clears the static lerp flag before the position jump; this class never sets it back.
        CameraController.cameraLerp = false;
        player.transform.position = location.transform.position;
    }
}
