/*
 * Runs the second day. The player starts hidden and frozen until ShowPlayer and DayStartEnded
 * release them and hand out the first tasks. StartCutscene completes the church task and starts
 * the animator cutscene. Update then steps through a chain of flags, from dialogue to prayer to
 * the end of the cutscene, by polling DialogueManager and Interactable each frame. Ending the
 * cutscene returns control, makes Lada interactable and adds the task to talk with her.
 */
using UnityEngine;

public class Day2 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    [SerializeField] private GameObject churchTrigger;
    [SerializeField] private GameObject spriteAika;
    [SerializeField] private DialogueTrigger cutsceneDialogueTrigger;
    [SerializeField] private Interactable interactablePrayer;
    [SerializeField] private GameObject lada;
    [SerializeField] private Animator animator;

    /// <summary>
    /// The start flags are raised by methods outside Update and turned into their active flags on
    /// Update's next pass. All of them are read only while isCutscene is true.
    /// </summary>
    private bool isCutscene;
    private bool isDialogue;
    private bool startDialogue;
    private bool isPraying;
    private bool startPraying;

    //All tasks Day 2
    private readonly TaskType[] tasksToAssign = { TaskType.Day2GoToChurch, TaskType.LightFireplaces };
    public static readonly int dayTaskAmount = 7;
    public static readonly TaskType[] day2Tasks = { TaskType.LitCandles, TaskType.Pray, TaskType.LightFireplaces, TaskType.Day2GoToChurch, TaskType.Day2TalkWithLada, TaskType.Day2TalkWithFriedrich, TaskType.Day2SortMedicine };

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();
        TaskManager.Instance.ResetTasks();

        PlayerController.canMove = false;
        PlayerVisible(false);
    }

    private void Update()
    {
        if(isCutscene)
        {
            // The hidden player is pinned to Aika's cutscene sprite every frame, so control
            // resumes where the cutscene left her.
            player.transform.position = spriteAika.transform.position;

            if (startDialogue)
            {
                isDialogue = true;
                startDialogue = false;
            }
            if (isDialogue)
            {
                // Runs once, because DialogueEnded clears isDialogue and later frames skip this
                // branch.
                if (!DialogueManager.Instance.isDialogueActive)
                {
                    DialogueEnded();
                }
            }

            if(startPraying)
            {
                isPraying = true;
                startPraying = false;
            }
            if(isPraying)
            {
                // Prayer counts as over when no Interactable is interacting. If StartPrayer leaves
                // isInteracting false, the cutscene ends on the next pass.
                if(!Interactable.isInteracting)
                {
                    EndCutscene();
                }
            }
        }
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

    public void StartCutscene()
    {
        // The guard makes repeated trigger hits do nothing. The church trigger is checked for null
        // because a destroyed Unity object compares equal to null.
        if (!isCutscene)
        {
            isCutscene = true;
            PlayerController.canMove = false;
            PlayerVisible(false);

            animator.SetTrigger("startCutscene");

            TaskManager.Instance.TaskCompleted(TaskType.Day2GoToChurch, false);
            DayManager.Instance.ChangeTime(2);
            if (churchTrigger != null)
                Destroy(churchTrigger);
        }
    }
    /// <summary>
    /// Called by the cutscene animation. ChangeTime(3) is active while the dialogue
    /// runs, and DialogueEnded switches back to 2.
    /// </summary>
    void TriggerDialogue()
    {
        animator.SetTrigger("startCutsceneIdle");
        startDialogue = true;
        cutsceneDialogueTrigger.TriggerDialogue();
        DayManager.Instance.ChangeTime(3);
    }
    void DialogueEnded()
    {
        // Restores time 2 before the prayer begins.
        DayManager.Instance.ChangeTime(2);
        isDialogue = false;
        startPraying = true;
        interactablePrayer.StartPrayer();
    }
    void EndCutscene()
    {
        isCutscene = false;
        isPraying = false;
        animator.SetTrigger("endCutscene");
        PlayerVisible(true);
        PlayerController.canMove = true;
        // The new tag lets PlayerController treat Lada as an interactable object.
        lada.tag = "Interactable";
        TaskManager.Instance.AddTask(TaskType.Day2TalkWithLada, false);
    }

    public void ActivateSortMedicine(GameObject medicineObj)
    {
        // Keeps medicine that is already sorted from appearing again.
        if(!TaskManager.Instance.IsTaskCompleted(TaskType.Day2SortMedicine))
        {
            medicineObj.SetActive(true);
        }
    }

    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }

    public void EndDay()
    {
        DayManager.Instance.ChangeDayScene(3);
    }

    private void PlayWalkSound()
    {
        AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walk, 0);
    }

    private void PlayerVisible(bool visible)
    {
        // Uses the same hiding scheme as Day1: alpha 0 on the root and on two levels of children.
        Color spriteColor;
        if (visible)
        {
            spriteColor = Color.white;
        }
        else
        {
            spriteColor = new Color(1f, 1f, 1f, 0f);
        }

        player.transform.GetComponent<SpriteRenderer>().color = spriteColor;
        foreach (Transform child in player.transform)
        {
            if (child.GetComponent<SpriteRenderer>())
            {
                child.GetComponent<SpriteRenderer>().color = spriteColor;
            }
            if (child.transform.childCount > 0)
            {
                foreach (Transform child2 in child.transform)
                {
                    if (child2.GetComponent<SpriteRenderer>())
                    {
                        child2.GetComponent<SpriteRenderer>().color = spriteColor;
                    }
                }
            }
        }
    }
}
