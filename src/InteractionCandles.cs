/*
 * Closes the candle screen on E or Escape during an interaction, returning the camera and player
 * movement.
 */
using UnityEngine;

public class InteractionCandles : MonoBehaviour
{
    [SerializeField] private GameObject mainCamera;
    private CameraController cameraController;

    void Start()
    {
        cameraController = mainCamera.GetComponent<CameraController>();
    }

    void Update()
    {
        if (Interactable.isInteracting)
        {
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Escape))
            {
                // Source 11 is the one Matches loops the burning-match sound on, so leaving stops
                // that loop.
                AudioManager.Instance.ActivateAudioSource(11, false);
                Interactable.isInteracting = false;
                cameraController.CameraExitInteractable(false, 1f);
                gameObject.SetActive(false);
                PlayerController.canMove = true;
            }
        }
    }
}
