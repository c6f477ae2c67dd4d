/*
 * Runs the fourth day's scene through public steps that this class never calls itself. Start hides
 * and freezes the player. ShowPlayer reveals and mirrors the player, and DayStartEnded opens the
 * first dialogue, whose tasks AssignTasksDayStart can add. A sing-or-pray choice is shown by
 * ChooseAnimationEnded and closed by Choosed, which completes the same task whichever option is
 * picked. Several dialogues start after short coroutine delays: the Friedrich dialogue after one
 * second, the well dialogue after a sound, and the basement dialogue after half a second. The
 * Mavka steps move from an animator trigger to showing her sprite and then to three separate
 * dialogue triggers. EndDay loads day 5.
 */
using System.Collections;
using UnityEngine;

public class Day4 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    [SerializeField] private GameObject spriteAika, spriteMavka;
    private readonly TaskType[] tasksToAssign = new TaskType[1];
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject ladaAikaRoom, pray, sing;
    [SerializeField] private DialogueTrigger ladaDialogueTrigger, friedrichDialogueTrigger, wellDialogueTrigger, basementDialogueTrigger, mavkaDialogueTrigger, mavkaDialogueTrigger2, mavkaDialogueTriggerWhiteRat;
    [SerializeField] private GameObject[] nuns;
    /// <summary>
    /// Matches the ten entries of day4Tasks.
    /// </summary>
    public static readonly int dayTaskAmount = 10;
    public static readonly TaskType[] day4Tasks =
    {
        TaskType.LitCandles,
        TaskType.Pray,
        TaskType.LightFireplaces,
        TaskType.Day4CheckOnFriedrich,
        TaskType.Day4SingOrPray,
        TaskType.Day4BringBucket,
        TaskType.Day4Comb,
        TaskType.Day4WhiteRat,
        TaskType.Day4TalkWithVidana,
        TaskType.Day4CheckOnMavka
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
        
        // The player is mirrored with x scale -1 only when isFlipped is false, and the flag is set
        // so later flip logic agrees with the scale.
        if (!PlayerController.isFlipped)
        {
            player.transform.localScale = new Vector3(-1, 1, 1);
            PlayerController.isFlipped = true;
        }
    }

    public void DayStartEnded()
    {
        ladaDialogueTrigger.TriggerDialogue();
    }

    /// <summary>
    /// Adds two tasks in this order; each passes a different second argument to AddTask.
    /// </summary>
    public void AssignTasksDayStart()
    {
        TaskManager.Instance.AddTask(TaskType.LightFireplaces, false);
        TaskManager.Instance.AddTask(TaskType.Day4CheckOnFriedrich, true);
    }
    
    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }
    
    public void EndDay()
    {
        DayManager.Instance.ChangeDayScene(5);
    }
    
    public void ChangeTime(int time)
    {
        DayManager.Instance.ChangeTime(time);
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }

    public void PlayChooseAnimation()
    {
        animator.SetTrigger("chooseAnimation");
    }
    
    /// <summary>
    /// Shows both choice objects; Choosed hides them again.
    /// </summary>
    public void ChooseAnimationEnded()
    {
        pray.SetActive(true);
        sing.SetActive(true);
    }
    
    /// <summary>
    /// Every nun in the array is deactivated first and obj is activated last, so obj ends up active
    /// even when it is one of the nuns.
    /// </summary>
    public void HideAllNunsAndShow(GameObject obj)
    {
        foreach (GameObject nun in nuns)
        {
            nun.SetActive(false);
        }

        obj.SetActive(true);
    }
    
    /// <summary>
    /// Both options lead here, so the same task completes whether the player sings or prays.
    /// </summary>
    public void Choosed()
    {
        pray.SetActive(false);
        sing.SetActive(false);
        
        TaskManager.Instance.TaskCompleted(TaskType.Day4SingOrPray, false);
    }
    
    public void AssignWaterBucketTask()
    {
        TaskManager.Instance.AddTask(TaskType.Day4BringBucket, true);
    }
    
    /// <summary>
    /// Start a delay if player chose to sing
    /// </summary>
    public void DialogueIfSing()
    {
        StartCoroutine(DelayedFriedrichDialogue());
    }
    
    /// <summary>
    /// WaitForSeconds runs on scaled time, and the coroutine stops if this object is deactivated or
    /// destroyed before the second passes. The player is mirrored only after the dialogue has
    /// started.
    /// </summary>
    private IEnumerator DelayedFriedrichDialogue()
    {
        yield return new WaitForSeconds(1f);
        
        friedrichDialogueTrigger.TriggerDialogue();
        
        if (!PlayerController.isFlipped)
        {
            player.transform.localScale = new Vector3(-1, 1, 1);
            PlayerController.isFlipped = true;
        }
    }
    
    /// <summary>
    /// Unity's null check also treats an already destroyed object as null, so a repeated call does
    /// nothing.
    /// </summary>
    public void DestroyLadaAikaRoom()
    {
        if (ladaAikaRoom != null)
        {
            Destroy(ladaAikaRoom);
        }
    }
    
    public void TookBucketWithWater()
    {
        StartCoroutine(DelayedWell());
    }

    /// <summary>
    /// The sound plays 1 second after the call and the dialogue starts 0.5 seconds later, 1.5
    /// seconds after the call in total.
    /// </summary>
    private IEnumerator DelayedWell()
    {
        yield return new WaitForSeconds(1f);
        
        AudioManager.Instance.PlaySound(AudioManager.Instance.wellLaugh, 18, 0.3f);
        
        yield return new WaitForSeconds(0.5f);
        
        wellDialogueTrigger.TriggerDialogue();
    }
    
    public void TriggerBasementDialogue()
    {
        StartCoroutine(DelayedBasementDialogue());
    }
    
    /// <summary>
    /// Waits half a second before starting the basement dialogue.
    /// </summary>
    private IEnumerator DelayedBasementDialogue()
    {
        yield return new WaitForSeconds(0.5f);
        
        basementDialogueTrigger.TriggerDialogue();
    }

    public void CheckOnMavkaTaskCompleted()
    {
        TaskManager.Instance.TaskCompleted(TaskType.Day4CheckOnMavka, false);
    }

    public void MavkaAnim()
    {
        animator.SetTrigger("mavkaStart");
    }
    
    public void ShowMavka()
    {
        spriteMavka.SetActive(true);
    }
    
    public void MavkaDialogue()
    {
        mavkaDialogueTrigger.TriggerDialogue();
    }
    
    public void MavkaDialogue2()
    {
        mavkaDialogueTrigger2.TriggerDialogue(); 
    }
    
    public void MavkaWhiteRatDialogue()
    {
        mavkaDialogueTriggerWhiteRat.TriggerDialogue();
    }

    /// <summary>
    /// Sets the same tint on the root and on children up to two levels deep; alpha 0 hides, and
    /// opaque white shows.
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
