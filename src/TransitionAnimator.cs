/*
 * TeleportPlayer hands the move to the Door component on PlayerController.nearDoor;
 * TeleportPlayerFinished turns camera lerping, player movement and door entry back on and clears
 * the teleportTransition flag.
 */
using UnityEngine;

public class TransitionAnimator : MonoBehaviour
{
    public bool canTeleport = true;
    public Animator animator;

    public bool teleportPlayer;

    public void TeleportPlayer()
    {
        PlayerController.nearDoor.GetComponent<Door>().TeleportPlayer();
    }

    public void TeleportPlayerFinished()
    {
        CameraController.cameraLerp = true;
        PlayerController.canMove = true;
        PlayerController.canEnterDoor = true;
        animator.SetBool("teleportTransition", false);
    }
}
