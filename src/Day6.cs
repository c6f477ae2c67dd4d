/*
 * Runs the sixth day's scene and picks which ending scene follows. Start hides and freezes the
 * player and finds the EndingScore object, which persists across scene loads. ShowPlayer reveals
 * the player, frees movement and puts the cross in the player's hands. Throwing the cross in the
 * river completes its task and activates the leshy and its left-side trigger. For the flashback,
 * DialogueAfterFlashback must store a trigger before DialogueAfterFlashbackTrigger fires it.
 * EndDay loads day 7 when the score is positive and day 8 otherwise.
 */
using UnityEngine;

public class Day6 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    private readonly TaskType[] tasksToAssign = {};
    [SerializeField] private GameObject spriteAika;
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject leshy, leshyLeftTrigger;
    [SerializeField] private DialogueTrigger dayStartDialogueTrigger, leshyDialogueTriggerRight, leshyDialogueTriggerLeft, leshyDialogueTriggerAfterFlashback;
    [SerializeField] private GameObject cross;
    private EndingScore endingScore;

    public static readonly int dayTaskAmount = 9;
    public static readonly TaskType[] day6Tasks =
    {
        TaskType.Day6Cross,
        TaskType.Day6FindFriedrich,
        TaskType.Day6CheckOnFriedrich
    };

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();
        // Returns null when no EndingScore exists in any loaded scene, and EndDay then throws when
        // it reads the score.
        endingScore = FindFirstObjectByType<EndingScore>();

        TaskManager.Instance.ResetTasks();
        
        PlayerController.canMove = false;
        PlayerVisible(false);
    }

    public void Flashback()
    {
        animator.SetTrigger("startFlashback");
    }

    /// <summary>
    /// Overwrites the inspector-assigned trigger; the last trigger stored is the one
    /// DialogueAfterFlashbackTrigger fires.
    /// </summary>
    public void DialogueAfterFlashback(DialogueTrigger dialogueTrigger)
    {
        leshyDialogueTriggerAfterFlashback = dialogueTrigger;
    }

    public void DialogueAfterFlashbackTrigger()
    {
        leshyDialogueTriggerAfterFlashback.TriggerDialogue();
    }

    public void ShowPlayer()
    {
        PlayerVisible(true);
        
        if (!PlayerController.isFlipped)
        {
            player.transform.localScale = new Vector3(-1, 1, 1);
            PlayerController.isFlipped = true;
        }
        
        PlayerController.canMove = true;
        // Passes the cross to the controller's Pickup method right as control returns to the
        // player.
        playerControllerScript.Pickup(cross);
    }
    
    /// <summary>
    /// The left trigger is enabled together with the leshy, so the left-side dialogue becomes
    /// reachable only after the cross task is done.
    /// </summary>
    public void CrossThrownInRiver()
    {
        TaskManager.Instance.TaskCompleted(TaskType.Day6Cross, true);
        leshy.SetActive(true);
        leshyLeftTrigger.SetActive(true);
    }

    public void StartLeshyDialogueFromRight()
    {
        leshyDialogueTriggerRight.TriggerDialogue();
    }
    
    public void StartLeshyDialogueFromLeft()
    {
        leshyDialogueTriggerLeft.TriggerDialogue();
    }
    
    public void DayStartEnded()
    {
        dayStartDialogueTrigger.TriggerDialogue();
    }

    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }
    
    public void PlayFlashback1Sound()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.flashback1, 20, 0.7f);
    }
    
    public void PlayFlashback2Sound()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.flashback2, 20, 0.8f);
    }
    
    /// <summary>
    /// A score of 2 loads scene 7, while 0 or -3 loads scene 8. The two conditions cover every int,
    /// so exactly one branch runs.
    /// </summary>
    public void EndDay()
    {
        if (endingScore.endingScore > 0)
        {
            DayManager.Instance.ChangeDayScene(7);
        }
        else if (endingScore.endingScore <= 0)
        {
            DayManager.Instance.ChangeDayScene(8);
        }
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
    
    /// <summary>
    /// The alpha-0 tint hides the player and opaque white shows it, on the root and on two levels
    /// of children.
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
