/*
 * Scripts the first day. On scene start it clears the tasks and the ending score, then either
 * plays an animator-driven intro with Irena's dialogue or gives the player control at once. During
 * the intro, Update holds the player still and moves the animator from talking to ending once
 * DialogueManager reports the dialogue closed. The public methods are entry points for other
 * objects: they gate the nuns' moves and the prayer task on completed tasks, and EndDay hands over
 * to day 2.
 */
using UnityEngine;
using TMPro;

public class Day1 : MonoBehaviour
{
    /// <summary>
    /// When false, Start calls DialogueEnded directly, so the intro animation and Update's dialogue
    /// handling are both skipped.
    /// </summary>
    [SerializeField] private bool playIntro;
    private bool introEnded = false;
    private GameObject player;
    private PlayerController playerControllerScript;
    [SerializeField] private GameObject spriteAika;
    [SerializeField] private GameObject spriteIrena;
    [SerializeField] private GameObject aikaHand;
    [SerializeField] private GameObject prayer;
    [SerializeField] private GameObject dinningNuns;
    [SerializeField] private GameObject churchNuns;
    [SerializeField] private GameObject nunsInside;
    [SerializeField] private GameObject assignTaskTrigger;
    [SerializeField] private GameObject moveNunsTrigger;
    [SerializeField] private GameObject moveNunsTrigger2;
    [SerializeField] private GameObject book;
    [SerializeField] private Animator animator;
    /// <summary>
    /// Set only by StartDialogue; until then, pressing E during the intro does nothing.
    /// </summary>
    private bool allowDialogue;
    private bool talking = false;

    //All tasks Day 1
    private readonly TaskType[] tasksToAssign = { TaskType.Day1KillRats, TaskType.Day1SortBooks, TaskType.Day1TalkWithLadaVidana, TaskType.LightFireplaces };
    /// <summary>
    /// Matches the seven entries of day1Tasks. tasksToAssign hands out only four of them at the
    /// start, and Pray comes later through AssignTask.
    /// </summary>
    public static readonly int dayTaskAmount = 7;
    public static readonly TaskType[] day1Tasks = { TaskType.Pray, TaskType.LitCandles, TaskType.Day1TalkWithLadaVidana, TaskType.Day1KillRats, TaskType.Day1SortBooks, TaskType.LightFireplaces, TaskType.Day1BringJam };

    [SerializeField] private GameObject canvas;
    private EndingScore endingScore;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();
        TaskManager.Instance.ResetTasks();

        endingScore = FindFirstObjectByType<EndingScore>();
        if(endingScore != null)
        {
            // If the scene has no EndingScore object, the reset is skipped.
            endingScore.endingScore = 0;
        }

        if (playIntro)
        {
            PlayerController.canMove = false;
            PlayerVisible(false);
            animator.SetTrigger("startIntro");
        }
        else 
        {
            DialogueEnded();
        }
    }

    public void StartDialogue()
    {
        allowDialogue = true;
    }

    private void Update()
    {
        if(playIntro)
        {
            if (!introEnded)
            {
                // Reasserted every frame until introEnded is set, so movement stays off for the
                // whole intro.
                PlayerController.canMove = false;

                if (allowDialogue)
                {
                    if (Input.GetKeyDown(KeyCode.E) && !talking)
                    {
                        spriteIrena.GetComponent<DialogueTrigger>().TriggerDialogue();
                        talking = true;

                        animator.SetTrigger("startIntroTalking");
                    }
                }

                // Once the dialogue closes, the animator moves to its end state and talking
                // clears, so this branch fires once per dialogue.
                if(talking && !DialogueManager.Instance.isDialogueActive)
                {
                    animator.SetTrigger("startIntroEnd");
                    talking = false;
                }
            }
        }
    }

    private void DialogueEnded()
    {
        // Places the player where Aika's intro sprite stood, so the swap from sprite to playable
        // character lines up. The player is then shown and given the book.
        player.transform.position = spriteAika.transform.position;
        PlayerVisible(true);
        playerControllerScript.Pickup(book);
        PlayerController.canMove = true;
        TaskManager.Instance.AddMultipleTasks(tasksToAssign, true);
        // Set before the intro objects are destroyed, so Update stops reaching for spriteIrena.
        introEnded = true;

        Destroy(spriteIrena);
        Destroy(spriteAika);
        Destroy(aikaHand);
    }

    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }

    public void AssignTask()
    {
        // Acts only after the jam task is done. Destroying the trigger means the prayer task is
        // handed out once.
        if (TaskManager.Instance.IsTaskCompleted(TaskType.Day1BringJam))
        {
            TaskManager.Instance.AddTask(TaskType.Pray, true);
            prayer.SetActive(true);
            Destroy(assignTaskTrigger);
        }
    }

    public void DialogueLadaVidanaCompleted()
    {
        // Keeps a repeated dialogue from completing the task twice.
        if (!TaskManager.Instance.IsTaskCompleted(TaskType.Day1TalkWithLadaVidana))
        {
            TaskManager.Instance.TaskCompleted(TaskType.Day1TalkWithLadaVidana, false);
        }
    }

    public void PlayGlitchSound()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.glitch, 20, 0.55f, 1f);
    }

    public void PlayWalkSound()
    {
        AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walk, 0);
    }

    public void MoveNuns()
    {
        // Each nun move is gated by a task and removes its own trigger. Finishing the jam task
        // moves the dining nuns to the church, and praying moves the church nuns inside.
        if(TaskManager.Instance.IsTaskCompleted(TaskType.Day1BringJam))
        {
            dinningNuns.SetActive(false);
            churchNuns.SetActive(true);
            Destroy(moveNunsTrigger);
        }
    }

    public void MoveNuns2()
    {
        if (TaskManager.Instance.IsTaskCompleted(TaskType.Pray))
        {
            churchNuns.SetActive(false);
            nunsInside.SetActive(true);
            Destroy(moveNunsTrigger2);
        }
    }

    public void EndDay()
    {
        DayManager.Instance.ChangeDayScene(2);
    }

    private void PlayerVisible(bool visible)
    {
        Color spriteColor;
        if (visible)
        {
            spriteColor = Color.white;
        }
        else
        {
            spriteColor = new Color(1f, 1f, 1f, 0f);
        }

        // Alpha 0 hides the player without disabling any objects. The root must have a
        // SpriteRenderer. Only children and grandchildren are recoloured; deeper descendants keep
        // their colour.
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
