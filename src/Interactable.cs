/*
 * Makes a scene object react to the E key while inRange is true, routing by the inspector-chosen
 * interaction type to one handler. The candle, prayer, book and medicine handlers move the camera
 * to a fixed point, show an overlay and freeze the player through static flags shared with
 * PlayerController and every other Interactable. The remaining handlers pass items between the
 * player and containers, trigger dialogues, advance in-game time or update tasks through the
 * TaskManager and DayManager singletons. Per-object fields such as isDone, dialogueIndex and
 * forceOutline carry two-step interactions, like the well, across separate presses.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public interactionType interaction;
    private GameObject outline;
    /// <summary>
    /// Never assigned in this class; Update only reads it.
    /// </summary>
    [HideInInspector] public bool inRange;
    /// <summary>
    /// For Dialogue, true after the required item is handed over, after which the next press
    /// destroys the object. For Well, true once the activation animation has finished and the
    /// bucket can be taken.
    /// </summary>
    private bool isDone;
    public bool requiresItem;
    /// <summary>
    /// Compared with the held GameObject's exact name, so it must equal the name in the scene, such
    /// as "Firewood" set in StartGetFirewood.
    /// </summary>
    public string requiredItemName = "";
    public bool forceOutline; //for bucket after pump
    public bool requestItemDialogue; //for mavka

    [Header("")]
    [SerializeField] private GameObject player;
    private PlayerController playerControllerScript;


    [Header("Dialogue parameters")]
    [SerializeField] private DialogueTrigger dialogueTrigger;
    [SerializeField] private Dialogue responseDialogue;
    [SerializeField] private Dialogue[] otherDialogues;
    /// <summary>
    /// Next entry of otherDialogues to load; it wraps back to 0 after the last entry.
    /// </summary>
    private int dialogueIndex;

    [Header("Interaction parameters")]
    [SerializeField] private GameObject mainCamera;
    private CameraController cameraController;
    [SerializeField] private GameObject cameraPos;
    [SerializeField] private GameObject overlay;
    [SerializeField] private Collider2D triggerCollider; //for bucket after pump
    [SerializeField] private GameObject itemContainer;
    [SerializeField] private GameObject firewoodPrefab;
    [SerializeField] private AnimationClip wellActiveAnimation;

    [SerializeField] private int addTime;
    [SerializeField] private GameObject[] objectsForScript;

    /// <summary>
    /// Static, so while any overlay interaction runs, E is ignored on every Interactable.
    /// </summary>
    public static bool isInteracting;



    private void Start()
    {
        // When player is left empty, playerControllerScript stays null, and only handlers that
        // never touch it can be used.
        if(player != null)
        {
            playerControllerScript = player.GetComponent<PlayerController>();
        }

        if(mainCamera == null)
        {
            // Falls back to the object tagged MainCamera; the line below needs a camera either
            // way.
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }

        cameraController = mainCamera.GetComponent<CameraController>();
    }

    private void Update()
    {
        // Every condition must hold: the player is in range, no interaction is running, the game
        // is not paused and no dialogue is open. The type checks are separate ifs, but only one
        // can match because interaction holds a single value.
        if (inRange && Input.GetKeyDown(KeyCode.E) && !isInteracting && !CanvasManager.Instance.pause && !DialogueManager.Instance.isDialogueActive)
        {
            if (interaction == interactionType.Candles)
            {
                StartCandles();
            }

            if (interaction == interactionType.Prayer)
            {
                StartPrayer();
            }

            if (interaction == interactionType.Books)
            {
                StartBooks();
            }

            if (interaction == interactionType.Dialogue)
            {
                StartDialogue();
            }

            if (interaction == interactionType.GetFirewood)
            {
                StartGetFirewood();
            }

            if (interaction == interactionType.PutFirewood)
            {
                StartPutFirewood();
            }

            if (interaction == interactionType.Bed)
            {
                StartBed();
            }

            if (interaction == interactionType.SortMedicine)
            {
                StartSortMedicine();
            }

            if (interaction == interactionType.Well)
            {
                StartWell();
            }

            if (interaction == interactionType.PutInChest)
            {
                StartPutInChest();
            }

            if (interaction == interactionType.WellJump)
            {
                StartWellJump();
            }
        }
    }

    public void StartCandles()
    {
        cameraController.CameraEnterInteractable(cameraPos.transform.position, false, 1f);
        overlay.SetActive(true);
        PlayerController.canMove = false;
        isInteracting = true;

        // The source's GameObject is activated first because Unity does not play an AudioSource on
        // an inactive object. The burning loop starts at volume 0 and stays silent until its
        // volume is raised.
        AudioManager.Instance.ActivateAudioSource(11, true);
        AudioManager.Instance.PlaySoundLooped(AudioManager.Instance.matchBurning, 11, 0f);
        Matches.enteredOverlay = true;
    }

    public void StartPrayer()
    {
        PlayerController.canMove = false;
        isInteracting = true;
        // triggerCollider is optional for prayer; when it is set, it is disabled before the camera
        // moves.
        if(triggerCollider != null)
        {
            triggerCollider.enabled = false;
        }

        cameraController.CameraEnterInteractable(cameraPos.transform.position, true, 2f);
        overlay.SetActive(true);
    }

    public void StartBooks()
    {
        cameraController.CameraEnterInteractable(cameraPos.transform.position, false, 1f);
        overlay.SetActive(true);
        PlayerController.canMove = false;
        isInteracting = true;
    }

    public void StartDialogue()
    {
        if (!isDone)
        {
            if (requiresItem)
            {
                // On a match, the item is snapped to itemContainer's transform and made kinematic
                // so physics no longer moves it. It is then drawn behind, untagged and parented to
                // the container, and the player is marked as empty-handed.
                if (PlayerController.isHoldingItem && requiredItemName == PlayerController.holdingItem.name)
                {
                    GameObject item = PlayerController.holdingItem;
                    item.transform.position = itemContainer.transform.position;
                    item.transform.rotation = itemContainer.transform.rotation;
                    item.transform.localScale = itemContainer.transform.localScale;
                    item.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    item.GetComponent<SpriteRenderer>().sortingLayerName = "ObjectBehind";
                    item.tag = "Untagged";
                    item.transform.parent = itemContainer.transform;
                    playerControllerScript.IsHoldingItem(false);
                    // Handing over the item advances in-game time by 2, in DayManager's units.
                    DayManager.Instance.ChangeTime(2f);

                    //items are use for inteactables with different responses
                    dialogueTrigger.dialogue = responseDialogue;
                    dialogueTrigger.assignTask = false;
                    dialogueTrigger.completeTask = true;
                    dialogueTrigger.TriggerDialogue();
                    forceOutline = false;
                    isDone = true;
                }
                else if (requestItemDialogue) //only on mavka
                {
                    dialogueTrigger.TriggerDialogue();
                }
            }
            else
            {
                dialogueTrigger.TriggerDialogue();
            }

            //otherDialogues is an array of dialogues that are not for completing or assigning tasks that will be played in order
            //it loops and doesn't run out
            if (otherDialogues.Length != 0)
            {
                dialogueTrigger.assignTask = false;
                dialogueTrigger.completeTask = false;
                // The next entry is loaded after the current dialogue was triggered, so it plays
                // on the following press. For example, with two entries, presses play the preset
                // dialogue, then 0, 1, 0 and so on. This also runs right after an item hand-off
                // and replaces the response.
                dialogueTrigger.dialogue = otherDialogues[dialogueIndex];
                dialogueIndex++;
                if(dialogueIndex >= otherDialogues.Length)
                {
                    dialogueIndex = 0;
                }
            }
        }
        else //make sure the object is destroyed
        {
            // Once isDone is set, any further press removes the object.
            Destroy(gameObject);
        }
    }

    public void StartGetFirewood()
    {
        //if there is already firewood on the firewood container, than the player takes that one. if not - instantiate a new one
        if (itemContainer.transform.childCount > 0)
        {
            //activates the box with firewood boxes once a firewood is taken
            if (itemContainer.transform.childCount > 1)
            {
                // A second child exists only when something besides the firewood sits under the
                // container; it is shown as soon as child 0 is taken.
                itemContainer.transform.GetChild(1).gameObject.SetActive(true);
            }
            playerControllerScript.Pickup(itemContainer.transform.GetChild(0).gameObject);
        }
        else
        {
            GameObject firewood;
            if (GameObject.Find("Firewood")) //make sure there are no multiple objects in the scene with the same name (can happen if the player resets TutorialBonfire)
            {
                firewood = GameObject.Find("Firewood");
            }
            else
            {
                // The name is set explicitly because Instantiate would add "(Clone)", which would
                // break name matching. Since the container was empty, the new instance is child 0.
                Instantiate(firewoodPrefab, itemContainer.transform).name = "Firewood";
                firewood = itemContainer.transform.GetChild(0).gameObject;
            }
            playerControllerScript.Pickup(firewood);
        }
    }

    public void StartPutFirewood()
    {
        //if the user hold items, let them interact with compatible objects.
        if (PlayerController.isHoldingItem && requiredItemName == PlayerController.holdingItem.name)
        {
            //if true, "destroy" the item that's being held by the player and turn it into an unpickupable object
            GameObject item = PlayerController.holdingItem;
            // Unlike the dialogue hand-off, only position and parent are set here; rotation and
            // scale stay as they were.
            item.transform.position = itemContainer.transform.position;
            item.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            item.transform.parent = itemContainer.transform;
            playerControllerScript.IsHoldingItem(false);

            // Child 1 is shown and then moved up to this object's parent, so Destroy at the end of
            // this method does not remove it along with this object.
            transform.GetChild(1).gameObject.SetActive(true); //activate the parent of firewood and detach it from firewood transform box
            transform.GetChild(1).transform.parent = transform.parent;

            //activates storage spaces after putting in the firewood
            foreach(GameObject obj in objectsForScript)
            {
                obj.SetActive(true);
            }
            
            // Each placed log adds 1 to the LightFireplaces count and advances time by 1.5. The
            // spot then destroys itself, so it cannot take a second log.
            TaskManager.Instance.AddAmountAndCheck(TaskType.LightFireplaces, 1);
            DayManager.Instance.ChangeTime(1.5f);
            Destroy(gameObject);
        }
    }

    public void StartBed()
    {
        // With GoToBed assigned the day ends; otherwise the bed's dialogue plays. On day 3 the
        // laugh plays on source 19 in both cases.
        if (TaskManager.Instance.IsTaskAssigned(TaskType.GoToBed))
        {
            DayManager.Instance.StartDayEnd();
        }
        else
        {
            dialogueTrigger.TriggerDialogue();
        }


        if(DayManager.Instance.currentDay == 3)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.womanLaugh2, 19, 0.3f);
        }
    }

    public void StartSortMedicine()
    {
        cameraController.CameraEnterInteractable(cameraPos.transform.position, false, 1f);
        overlay.SetActive(true);
        PlayerController.canMove = false;
        isInteracting = true;
    }

    public void StartWell()
    {
        Animator animator = gameObject.GetComponent<Animator>();
        if (!isDone)
        {
            // The first press with the required item consumes it and starts the activation
            // animation. The collider stays off for the clip's length, and WellWait then sets
            // isDone so the next press takes the bucket.
            if (PlayerController.isHoldingItem && requiredItemName == PlayerController.holdingItem.name)
            {
                Destroy(PlayerController.holdingItem);
                playerControllerScript.IsHoldingItem(false);

                animator.SetTrigger("wellActivate"); //animation

                //disables trigger for some secsonds untill the animation is over
                triggerCollider.enabled = false;
                StartCoroutine(WellWait(wellActiveAnimation.length));
            }
        }
        else
        {
            triggerCollider.enabled = false;
            animator.SetTrigger("takeBucket"); //animation
            // Here itemContainer is the bucket itself and is handed to the player, not used as a
            // parent as in the other handlers.
            playerControllerScript.Pickup(itemContainer);
            // Resetting isDone and the prompt returns the well to its first state, ready for
            // another item.
            isDone = false;
            forceOutline = false;
            gameObject.GetComponent<TextAbove>().objText = "Press E to use well";
            triggerCollider.enabled = true;

            // On day 4, objectsForScript[0] must carry a Day4 component.
            if(DayManager.Instance.currentDay == 4) {  objectsForScript[0].GetComponent<Day4>().TookBucketWithWater(); }
        }
    }

    /// <summary>
    /// Runs as a coroutine, so the well becomes takeable only after the wait. If this object is
    /// deactivated first, Unity stops the coroutine and isDone stays false.
    /// </summary>
    private IEnumerator WellWait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        isDone = true;
        triggerCollider.enabled = true;
        forceOutline = true;
        gameObject.GetComponent<TextAbove>().objText = "Press E to take";
    }

    public void StartPutInChest()
    {
        if (PlayerController.isHoldingItem && requiredItemName == PlayerController.holdingItem.name)
        {
            // The name is copied into a local before the held item is destroyed and released, and
            // the branches below read only the copy.
            string itemName = PlayerController.holdingItem.name;
            Destroy(PlayerController.holdingItem);
            playerControllerScript.IsHoldingItem(false);
            // Disabling the chest's trigger lets it accept only one item.
            triggerCollider.enabled = false;
            
            // Comb and Cross each complete their task, add 1 to the ending score, assign a
            // follow-up task and activate objectsForScript. Any other matching name is only
            // consumed.
            if(itemName == "Comb")
            {
                TaskManager.Instance.TaskCompleted(TaskType.Day4Comb, true);
                TaskManager.Instance.AddEndingScore(1);
                TaskManager.Instance.AddTask(TaskType.Day4CheckOnMavka, false);

                foreach (GameObject obj in objectsForScript)
                {
                    obj.SetActive(true);
                }
            }

            if (itemName == "Cross")
            {
                TaskManager.Instance.TaskCompleted(TaskType.Day6Cross, true);
                TaskManager.Instance.AddEndingScore(1);
                TaskManager.Instance.AddTask(TaskType.Day6CheckOnFriedrich, false);

                foreach (GameObject obj in objectsForScript)
                {
                    obj.SetActive(true);
                }
            }
        }


    }

    public void StartWellJump()
    {
        // Only day 5 does anything here; objectsForScript[0] must carry a Day5 component.
        if(DayManager.Instance.currentDay == 5) 
        {
            objectsForScript[0].GetComponent<Day5>().TransitionToWell(); 
        }
    }

    /// <summary>
    /// Update maps each value to exactly one Start handler.
    /// </summary>
    public enum interactionType
    {
        Candles,
        Dialogue,
        Prayer,
        Books,
        GetFirewood,
        PutFirewood,
        Bed,
        SortMedicine,
        Well,
        PutInChest,
        WellJump
    }
}
