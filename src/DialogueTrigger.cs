/*
 * Stores one dialogue's settings in the inspector and copies them onto the DialogueManager
 * singleton just before starting it. The manager holds only one set of these settings at a time,
 * so each trigger's values replace those of the previous dialogue. Task and event options are
 * passed on as plain flags and values and take effect only in the manager.
 */
using UnityEngine;
using UnityEngine.Events;

public class DialogueTrigger : MonoBehaviour
{
    public Dialogue dialogue;
    public bool switchSides;
    public GameObject cameraPosObj;
    
    [Header("Assign Task After Dialogue")]
    public bool assignTask;
    public bool showAssignTaskHint = true;
    public TaskType taskToAssign;

    [Header("Complete Task After Dialogue")] 
    public bool completeTask;
    public bool showCompleteTaskHint = true;
    public TaskType taskToComplete;
    
    [Header("Event After Dialogue")]
    public bool callEvent;
    /// <summary>
    /// Data saved under the name onDialogueEnd is loaded into this field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("onDialogueEnd")]
    public UnityEvent eventAfterDialogue;
    
    /// <summary> Start the dialogue the by assigning the settings </summary>
    public void TriggerDialogue()
    {
        // A call made while a dialogue is running is dropped entirely, not queued, and the running
        // dialogue's settings stay in place.
        if (!DialogueManager.Instance.isDialogueActive)
        {
            DialogueManager.Instance.switchSides = switchSides;

            DialogueManager.Instance.assignTask = assignTask;
            DialogueManager.Instance.taskToAssign = taskToAssign;
            DialogueManager.Instance.showAssignTaskHint = showAssignTaskHint;
            
            DialogueManager.Instance.completeTask = completeTask;
            DialogueManager.Instance.taskToComplete = taskToComplete;
            DialogueManager.Instance.showCompleteTaskHint = showCompleteTaskHint;

            DialogueManager.Instance.callEvent = callEvent;
            DialogueManager.Instance.eventAfterDialogue = eventAfterDialogue;

            DialogueManager.Instance.cameraPosObj = cameraPosObj;
            
            // All settings are copied before this call, so the manager already has them when the
            // dialogue begins.
            DialogueManager.Instance.StartDialogue(dialogue);
        }
    }
}
