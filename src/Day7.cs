/*
 * Runs the seventh day's scene. Start hides and freezes the player, and DayStartEnded opens the
 * single dialogue. Laughter and PlayWalkSound play audio through the AudioManager singleton.
 * Unlike the earlier days, EndDay loads a scene named EndScreen1 directly through SceneManager
 * instead of asking DayManager for a day number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Day7 : MonoBehaviour
{
    private GameObject player;
    private PlayerController playerControllerScript;
    private readonly TaskType[] tasksToAssign = {};
    [SerializeField] private Animator animator;
    [SerializeField] private DialogueTrigger dialogueTrigger;
    public static readonly int dayTaskAmount = 9;
    public static readonly TaskType[] day7Tasks =
    {
    };

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerControllerScript = player.GetComponent<PlayerController>();

        // Tasks are cleared even though day7Tasks is empty.
        TaskManager.Instance.ResetTasks();
        
        PlayerController.canMove = false;
        PlayerVisible(false);
    }

    public void DayStartEnded()
    {
        dialogueTrigger.TriggerDialogue();
    }
    
    public void StartDayEnd()
    {
        animator.SetTrigger("startDayEnd");
    }

    public void Laughter()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.womanLaugh, 19, 0.7f);
    }
    
    /// <summary>
    /// Private and not called within this class; Unity can still invoke it by name, for example
    /// from an animation event.
    /// </summary>
    void PlayWalkSound()
    {
        AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walk, 0);
    }
    
    public void EndDay()
    {
        // Loading by name requires a scene called EndScreen1 in the build settings, or the load
        // fails.
        SceneManager.LoadScene("EndScreen1");
    }
    
    public void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
    
    /// <summary>
    /// The player is hidden at start with an alpha-0 tint; opaque white would show it again.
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
