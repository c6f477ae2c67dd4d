/*
 * Runs a click-through dialogue box for a sequence of speakers. StartDialogue hides the task list,
 * stops player movement, moves the camera, shows the panel and queues the lines.
 * DisplayNextDialogueLine takes one line at a time, lays out avatar, name box and text for that
 * speaker, and starts TypeSentence to reveal the text a character at a time. In Update a mouse
 * click either advances to the next line or speeds up typing. When the queue runs out, EndDialogue
 * carries out the task or event requests that callers set in the public fields, then restores the
 * camera and movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Playables;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake; Update also reads state through it.
    /// </summary>
    public static DialogueManager Instance;

    [Header("UI Elements")]
    [SerializeField] Image characterAvatar;
    [SerializeField] TextMeshProUGUI characterName;
    [SerializeField] RawImage nameBox;
    [SerializeField] TextMeshProUGUI dialogueText;

    [Header("Neccessary")]
    [SerializeField] float typingSpeedDefault = 0.2f;
    [SerializeField] float typingSpeedFast = 0.01f;
    /// <summary>
    /// Reset to the default for each line and switched to the fast speed by a mid-line click.
    /// </summary>
    float typingSpeed;
    [SerializeField] GameObject player;
    [SerializeField] GameObject mainCamera;
    [SerializeField] Animator animator;
    CameraController cameraController;
    [SerializeField] TaskListUI taskListUI;

    [Header("Dialogue Avatars")]
    [SerializeField] Sprite[] avatarSprites;

    Queue<DialogueCharacter> lines;
    [HideInInspector] public bool isDialogueActive;
    /// <summary>
    /// Set by a click while a line is still typing, and read by TypeSentence.
    /// </summary>
    bool skipDialogueTyping;
    bool dialogueLineFinished;

    /// <summary>
    /// Layout values captured in Awake; every speaker's position is worked out from them.
    /// </summary>
    Vector3 avatarPos;
    Vector3 avatarScale;
    Vector3 nameBoxPos;
    Vector3 dialoguePos;
    Vector3 dialogueSize;    

    /// <summary>
    /// When true, each horizontal position and the avatar's x scale are mirrored.
    /// </summary>
    [HideInInspector] public bool switchSides;

    /// <summary>
    /// The flags and targets below are read only in EndDialogue, after the last line.
    /// </summary>
    [HideInInspector] public bool assignTask;
    [HideInInspector] public TaskType taskToAssign;
    [HideInInspector] public bool showAssignTaskHint = true;

    [HideInInspector] public bool completeTask;
    [HideInInspector] public TaskType taskToComplete;
    [HideInInspector] public bool showCompleteTaskHint = true;

    [HideInInspector] public bool callEvent;
    [HideInInspector] public UnityEvent eventAfterDialogue;
    /// <summary>
    /// When set, the camera centers on this object instead of the player; EndDialogue clears it.
    /// </summary>
    [HideInInspector] public GameObject cameraPosObj;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The layout is captured before any line changes it, so the offsets stay relative to the
        // scene's original layout.
        lines = new Queue<DialogueCharacter>();
        avatarPos = characterAvatar.rectTransform.anchoredPosition;
        avatarScale = characterAvatar.rectTransform.localScale;
        nameBoxPos = nameBox.rectTransform.anchoredPosition;
        dialoguePos = dialogueText.rectTransform.anchoredPosition;
        dialogueSize = dialogueText.rectTransform.sizeDelta;
    }

    void Start()
    {
        cameraController = mainCamera.GetComponent<CameraController>();
    }

    private void Update()
    {
        // Clicks are ignored while the canvas is paused.
        if (isDialogueActive && Input.GetMouseButtonDown(0) && CanvasManager.Instance.pause == false)
        {
            if (Instance.dialogueLineFinished)
            {
                Instance.DisplayNextDialogueLine();
            }
            else
            {
                skipDialogueTyping = true;
            }
        }
    }

    /// <summary>
    /// By default the camera aims 1.5 units above the player. A set cameraPosObj replaces both x
    /// and y; otherwise x moves to the midpoint with a nearby Interactable, e.g. player 2 and
    /// object 6 give 4.
    /// </summary>
    Vector3 CameraPos()
    {
        float x = player.transform.position.x;
        float y = player.transform.position.y + 1.5f;        

        if (cameraPosObj != null)
        {
            x = cameraPosObj.transform.position.x;
            y = cameraPosObj.transform.position.y;
        }

        else if (PlayerController.currentClosestObject != null)
        {
            GameObject closestObj = PlayerController.currentClosestObject;

            if (closestObj.CompareTag("Interactable"))
            {
                x = player.transform.position.x + (closestObj.transform.position.x - player.transform.position.x) / 2;
            }
        }

        return new Vector3(x, y, player.transform.position.z);
    }

    public void StartDialogue(Dialogue dialogue)
    {
        isDialogueActive = true;

        taskListUI.isTasksVisible = false;
        taskListUI.TasksVisible(false);       

        PlayerController.canMove = false;

        // CameraPos runs before currentClosestObject is cleared on the next line, because it reads
        // that object.
        cameraController.CameraEnterInteractable(CameraPos(), true, 2);

        PlayerController.currentClosestObject = null;

        animator.Play("DialogueShow");

        // Drops lines left over from any earlier dialogue.
        lines.Clear();

        foreach (DialogueCharacter dialogueLines in dialogue.dialogueCharacters)
        {
            lines.Enqueue(dialogueLines);
        }

        DisplayNextDialogueLine();
    }

    public void DisplayNextDialogueLine()
    {
        // An empty queue, including a dialogue with no lines, ends at once.
        if (lines.Count == 0)
        {
            EndDialogue();
            return;
        }

        DialogueCharacter currentLine = lines.Dequeue();

        // Aika uses the captured layout as it is, or mirrored when switchSides is set.
        if (currentLine.person == DialogueCharacter.Person.Aika)
        {
            if (!switchSides)
            {
                characterAvatar.rectTransform.anchoredPosition = avatarPos;
                characterAvatar.rectTransform.localScale = avatarScale;

                nameBox.rectTransform.anchoredPosition = nameBoxPos;

                dialogueText.rectTransform.anchoredPosition = dialoguePos;
                dialogueText.rectTransform.sizeDelta = dialogueSize;
            }

            else
            {
                characterAvatar.rectTransform.anchoredPosition = new Vector2(-avatarPos.x, avatarPos.y);
                characterAvatar.rectTransform.localScale = new Vector3(-avatarScale.x, avatarScale.y, avatarScale.z);

                nameBox.rectTransform.anchoredPosition = new Vector2(-nameBoxPos.x, nameBoxPos.y);

                dialogueText.rectTransform.anchoredPosition = new Vector2(-dialoguePos.x, dialoguePos.y);
                dialogueText.rectTransform.sizeDelta = dialogueSize;
            }
        }

        else if (currentLine.person == DialogueCharacter.Person.MotherIrena)
        {
            // The helpers put other speakers on the opposite side from Aika, e.g. avatar x 300
            // gives −300 − 2 = −302 and y + 22.
            CharacterAvatarOffset(-2, 22);
            CharacterAvatarScale();

            NameBoxOffset(-14, 0);
            DialogueTextOffset(-13, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Lada)
        {
            CharacterAvatarOffset(-9, 1);
            CharacterAvatarScale();

            NameBoxOffset(-20, 0);
            DialogueTextOffset(-18, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Vidana)
        {
            CharacterAvatarOffset(-11, 1);
            // An x scale of −1 flips this avatar horizontally.
            CharacterAvatarScale(-1, 1);

            NameBoxOffset(-6, 0);
            DialogueTextOffset(-2, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Friedrich || currentLine.person == DialogueCharacter.Person.Postman || currentLine.person == DialogueCharacter.Person.FriedrichLeshij)
        {
            CharacterAvatarOffset(-6, 0);
            CharacterAvatarScale();

            NameBoxOffset(-6, 0);
            DialogueTextOffset(-2, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Unknown)
        {
            CharacterAvatarOffset(0, 0);
            CharacterAvatarScale();

            NameBoxOffset(30, 0);
            DialogueTextOffset(20, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Mavka)
        {
            CharacterAvatarOffset(-18, 0);
            CharacterAvatarScale(-1, 1);

            NameBoxOffset(8, 0);
            DialogueTextOffset(-15, 0);
            DialogueTextBoxSizeOffset(0, 0);
        }

        else if (currentLine.person == DialogueCharacter.Person.Leshy)
        {
            CharacterAvatarOffset(-32, 0);
            CharacterAvatarScale();

            NameBoxOffset(-40, 0);
            DialogueTextOffset(-38, 0);
            // This speaker's text box is also narrowed by 40.
            DialogueTextBoxSizeOffset(-40, 0);
        }

        // The sprite is chosen by enum value, and SetNativeSize sizes the rect to the sprite.
        characterAvatar.sprite = avatarSprites[(int)currentLine.person];
        characterAvatar.SetNativeSize();

        // These three speakers get display names that differ from the enum name; all others show
        // the enum name.
        if (currentLine.person == DialogueCharacter.Person.MotherIrena)
        {
            characterName.text = "Mother Irena";
        }

        else if (currentLine.person == DialogueCharacter.Person.Unknown)
        {
            characterName.text = "???";
        }

        else if (currentLine.person == DialogueCharacter.Person.FriedrichLeshij)
        {
            characterName.text = "Friedrich";
        }

        else
        {
            characterName.text = currentLine.person.ToString();
        }

        typingSpeed = typingSpeedDefault;
        skipDialogueTyping = false;
        // A click before the new line has finished only speeds it up; a line with no characters
        // is finished at once.
        dialogueLineFinished = currentLine.line.Length == 0;

        // Stops the previous line's typing, the only coroutine this component starts, so two lines
        // never type at once.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(currentLine));
    }

    IEnumerator TypeSentence(DialogueCharacter dialogueLine)
    {
        dialogueText.text = "";
        foreach (char letter in dialogueLine.line.ToCharArray())
        {
            // Appends a single character per step; typingSpeed is read again each step, so a click
            // speeds up the rest of the line.
            dialogueText.text += letter;            
            yield return new WaitForSeconds(typingSpeed);

            // dialogueLineFinished is only set true after the last character plus a 0.2-second
            // pause, so clicks in that pause do nothing.
            if (dialogueText.text.Length < dialogueLine.line.Length)
            {
                dialogueLineFinished = false;

                // Once skipping is set, the rest of the line types at the fast speed.
                if (skipDialogueTyping)
                {
                    typingSpeed = typingSpeedFast;
                }

                else
                {
                    continue;
                }
            }

            else
            {
                yield return new WaitForSeconds(0.2f);

                dialogueLineFinished = true;
            }
        }
    }

    /// <summary>
    /// Task assignment runs before task completion, and both run before the event; then the camera
    /// and movement are restored.
    /// </summary>
    void EndDialogue()
    {
        if (assignTask)
        {
            TaskManager.Instance.AddTask(taskToAssign, showTaskHint: showAssignTaskHint);
        }

        if (completeTask)
        {
            TaskManager.Instance.TaskCompleted(taskToComplete, showTaskHint: showCompleteTaskHint);
        }

        if (callEvent)
        {
            eventAfterDialogue.Invoke();
        }

        cameraController.CameraExitInteractable(true, 1);

        isDialogueActive = false;
        PlayerController.currentClosestObject = null;
        // Cleared so the next dialogue aims at the player again unless a caller sets it.
        cameraPosObj = null;

        PlayerController.canMove = true;
        animator.Play("DialogueHide");
    }    

    /// <summary>
    /// Not switched gives −baseline x + x; switched gives baseline x − x, the exact mirror. The y
    /// offset is the same either way.
    /// </summary>
    void CharacterAvatarOffset(float x = 0, float y = 0)
    {
        if (!switchSides)
        {
            characterAvatar.rectTransform.anchoredPosition = new Vector2(-avatarPos.x + x, avatarPos.y + y);
        }

        else
        {
            characterAvatar.rectTransform.anchoredPosition = new Vector2(avatarPos.x - x, avatarPos.y + y);
        }
    }

    /// <summary>
    /// The default (1, 1) keeps the sprite as is; with switchSides the x sign flips, mirroring it.
    /// </summary>
    void CharacterAvatarScale(float x = 1, float y = 1)
    {
        if (!switchSides)
        {
            characterAvatar.rectTransform.localScale = new Vector3(x, y, 1);
        }

        else
        {
            characterAvatar.rectTransform.localScale = new Vector3(-x, y, 1);
        }
    }

    void NameBoxOffset(float x = 0, float y = 0)
    {
        if (!switchSides)
        {
            nameBox.rectTransform.anchoredPosition = new Vector2(-nameBoxPos.x + x, nameBoxPos.y + y);
        }

        else
        {
            nameBox.rectTransform.anchoredPosition = new Vector2(nameBoxPos.x - x, nameBoxPos.y + y);
        }
    }

    void DialogueTextOffset(float x = 0, float y = 0)
    {
        if (!switchSides)
        {
            dialogueText.rectTransform.anchoredPosition = new Vector2(-dialoguePos.x + x, dialoguePos.y + y);
        }

        else
        {
            dialogueText.rectTransform.anchoredPosition = new Vector2(dialoguePos.x - x, dialoguePos.y + y);
        }
    }

    /// <summary>
    /// Changes width and height only; it is not mirrored by switchSides.
    /// </summary>
    void DialogueTextBoxSizeOffset(float x = 0, float y = 0)
    {
        dialogueText.rectTransform.sizeDelta = new Vector2(dialogueSize.x + x, dialogueSize.y + y);
    }
}
