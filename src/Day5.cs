/*
 * Runs the fifth day's scene. Start hides and freezes the player, and ShowPlayer reveals the
 * player, mirrors the sprite if needed and frees movement in one step. The move to the well is
 * split across three calls in a fixed order. TransitionToWell fires the animator trigger,
 * SetupPlayer turns camera lerp off, moves the player to caveEntry and starts the fall, and
 * TransitionToWellEnded turns lerp back on. EndDay loads day 6.
 */
using UnityEngine;

public class Day5 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    private readonly TaskType[] tasksToAssign = {};
    [SerializeField] private GameObject spriteAika;
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject caveEntry;
    public static readonly int dayTaskAmount = 9;
    public static readonly TaskType[] day5Tasks =
    {

    };

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();
        
        TaskManager.Instance.ResetTasks();
        
        PlayerController.canMove = false;
        PlayerVisible(false);
    }

    public void ShowPlayer()
    {
        PlayerVisible(true);
        
        if (!PlayerController.isFlipped)
        {
            player.transform.localScale = new Vector3(-1, 1, 1);
            PlayerController.isFlipped = true;
        }
        
        // Movement is freed here rather than in a separate DayStartEnded step.
        PlayerController.canMove = true;
    }
    
    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }
    
    public void EndDay()
    {
        DayManager.Instance.ChangeDayScene(6);
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
    
    public void TransitionToWell()
    {
        animator.SetTrigger("toWell");
    }
    
    /// <summary>
    /// cameraLerp is static and stays false until TransitionToWellEnded runs, so that call must
    /// follow this one. Door.TeleportPlayer clears the same flag before its own jump.
    /// </summary>
    public void SetupPlayer()
    {
        CameraController.cameraLerp = false;
        player.transform.position = caveEntry.transform.position;
        // Passes true to the controller's Falling method once the player stands at the cave entry.
        playerControllerScript.Falling(true);
    }
    
    public void TransitionToWellEnded()
    {
        CameraController.cameraLerp = true;
    }

    /// <summary>
    /// Applies the hidden or visible tint to the root and to children up to two levels deep.
    /// </summary>
    private void PlayerVisible(bool visible)
    {
        Color color;

        if (visible)
        {
            color = Color.white;
        }
        else
        {
            color = new Color(1f, 1f, 1f, 0f);
        }

        player.transform.GetComponent<SpriteRenderer>().color = color;

        foreach (Transform child in player.transform)
        {
            if (child.GetComponent<SpriteRenderer>())
            {
                child.GetComponent<SpriteRenderer>().color = color;
            }

            if (child.transform.childCount > 0)
            {
                foreach (Transform subChild in child.transform)
                {
                    if (subChild.GetComponent<SpriteRenderer>())
                    {
                        subChild.GetComponent<SpriteRenderer>().color = color;
                    }
                }
            }
        }
    }
}
