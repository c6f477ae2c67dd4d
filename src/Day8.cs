/*
 * Runs the eighth day's scene. Start hides and freezes the player. DayStartEnded then does the
 * reveal in one step: it frees movement, shows the player sprite, destroys aikaSprite and adds the
 * task of going to the river. Other public calls fire the dialogue, remove the building trigger
 * and start the end animation. EndDay loads a scene named EndScreen2 directly through
 * SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Day8 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject aikaSprite, buildingTrigger;
    [SerializeField] private DialogueTrigger dialogueTrigger;
    private readonly TaskType[] tasksToAssign = {};
    public static readonly int dayTaskAmount = 9;
    public static readonly TaskType[] day8Tasks =
    {
        TaskType.Day8GoToRiver,
        TaskType.Day8JumpIntoRiver
    };

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();

        TaskManager.Instance.ResetTasks();
        
        PlayerController.canMove = false;
        PlayerVisible(false);
    }

    public void DayStartEnded()
    {
        // The player is shown in the same call that destroys aikaSprite.
        PlayerController.canMove = true;
        PlayerVisible(true);
        Destroy(aikaSprite);
        TaskManager.Instance.AddTask(TaskType.Day8GoToRiver, true);
    }

    public void TriggerDialogue()
    {
        dialogueTrigger.TriggerDialogue();
    }
    
    public void DestroyBuildingTrigger()
    {
        // After destruction, the building trigger cannot fire again.
        Destroy(buildingTrigger);
    }
    
    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }
    
    /// <summary>
    /// Plays the snow walking sound set; it is not called within this class.
    /// </summary>
    void PlayWalkSound()
    {
        AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walkSnow, 0);
    }
    
    public void EndDay()
    {
        // Requires a scene named EndScreen2 in the build settings.
        SceneManager.LoadScene("EndScreen2");
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
    
    /// <summary>
    /// Applies the hiding or showing tint to the root and to children up to two levels deep.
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
