/*
 * Runs the third day's scene through public steps that this class never calls itself. Start hides
 * and freezes the player. ShowPlayer and DayStartEnded then reveal the player, free movement and
 * hand out the opening tasks. Later calls advance the story through task checks, animator triggers
 * and the destruction of scene objects. Progress is held in singletons: TaskManager stores the
 * tasks, DayManager changes the time and scene, and the static PlayerController.canMove and
 * isFlipped flags are read and written here. EndDay loads day 4.
 */
using UnityEngine;

public class Day3 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    [SerializeField] private GameObject churchTrigger, forestTrigger, riverTrigger, hideMavkaTrigger, checkBouquetTrigger, vidanaForest, vidanaFlowersInHands;
    [SerializeField] private DialogueTrigger vidanaGoesAwayDialogueTrigger;
    [SerializeField] private GameObject friedrich, flowersContainer;
    [SerializeField] private GameObject spriteAika;
    [SerializeField] private Animator animator;
    private bool isCutscene, isDialogue, startDialogue, isPraying, startPraying;
    /// <summary>
    /// Opening tasks, handed to AddMultipleTasks together by DayStartEnded.
    /// </summary>
    private readonly TaskType[] tasksToAssign = { TaskType.Pray, TaskType.LightFireplaces };
    /// <summary>
    /// Matches the six entries of day3Tasks; both are static, so other code can read them without a
    /// Day3 instance.
    /// </summary>
    public static readonly int dayTaskAmount = 6;
    public static readonly TaskType[] day3Tasks =
    {
        TaskType.LitCandles,
        TaskType.Pray,
        TaskType.LightFireplaces,
        TaskType.Day3MeetVidana,
        TaskType.Day3CollectHellebores,
        TaskType.Day3BringFlowersToFriedrich,
    };

    private void Start()
    {
        // If no object carries the Player tag, player is null and the next line throws, so the
        // scene needs exactly that tagged object.
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();
        
        // Progress from the previous day is cleared before any task of this day is added.
        TaskManager.Instance.ResetTasks();
        
        // canMove is static, so this freezes the player until DayStartEnded sets it back to true.
        PlayerController.canMove = false;
        PlayerVisible(false);
    }
    
    public void ShowPlayer()
    {
        PlayerVisible(true);
    }
    
    public void DayStartEnded()
    {
        PlayerController.canMove = true;
        TaskManager.Instance.AddMultipleTasks(tasksToAssign, true);
    }
    
    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }
    
    /// <summary>
    /// Mirrors the player horizontally with x scale -1 only if not already flipped, and records
    /// that in isFlipped so the controller's own flipping stays in step. The trigger is then
    /// destroyed, so this runs only once.
    /// </summary>
    public void ChurchTrigger()
    {
        if (!PlayerController.isFlipped)
        {
            player.transform.localScale = new Vector3(-1, 1, 1);
            PlayerController.isFlipped = true;
        }
        Destroy(churchTrigger);
    }
    
    public void PrayEnded()
    {
        TaskManager.Instance.AddTask(TaskType.Day3MeetVidana, true);
    }
    
    /// <summary>
    /// Only direct children of flowersContainer are re-tagged; deeper descendants keep their tags.
    /// </summary>
    public void MakeFlowersPickable()
    {
        foreach (Transform child in flowersContainer.transform)
        {
            child.tag = "Pickable";
        }
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
    
    public void ChangeTime(int time)
    {
        DayManager.Instance.ChangeTime(time);
    }
    
    /// <summary>
    /// Friedrich appears only once the hellebores task is complete. Until then the trigger survives
    /// and can fire again, so re-entering it rechecks the task.
    /// </summary>
    public void CheckBouquet()
    {
        if (TaskManager.Instance.IsTaskCompleted(TaskType.Day3CollectHellebores))
        {
            friedrich.SetActive(true);
            Destroy(checkBouquetTrigger);
        }
    }
    
    /// <summary>
    /// The guard keeps a repeated call from completing the same task twice.
    /// </summary>
    public void CompleteTaskCollectHellebores()
    {
        if (!TaskManager.Instance.IsTaskCompleted(TaskType.Day3CollectHellebores))
        {
            TaskManager.Instance.TaskCompleted(TaskType.Day3CollectHellebores, false);
        }
    }
    
    public void VidanaGoesAwayAnim()
    {
        animator.SetTrigger("vidanaGoesAway");
    }

    public void DestroyFlowersInVidanaHands()
    {
        Destroy(vidanaFlowersInHands);
    }
    
    public void DestroyVidana()
    {
        Destroy(vidanaForest);
    }
    
    public void DialogueAfterVidanaGoesAway()
    {
        vidanaGoesAwayDialogueTrigger.TriggerDialogue();
    }
    
    /// <summary>
    /// Negates x and keeps y and z, so a scale of (2, 1, 1) becomes (-2, 1, 1) and a second call
    /// restores it. Unlike ChurchTrigger, it does not update PlayerController.isFlipped.
    /// </summary>
    public void FlipX(GameObject obj)
    {
        obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z) ;
    }
    
    public void EndDay()
    {
        DayManager.Instance.ChangeDayScene(4);
    }
    
    /// <summary>
    /// Hiding sets alpha to 0 and showing sets an opaque white tint, which overwrites any other
    /// tint. It reaches the root and two levels of children; renderers nested deeper are untouched.
    /// The root must have a SpriteRenderer, or the assignment throws.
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
