/*
 * Shows short task hints one at a time from a queue of codes: 0 for one task added, 1 for several,
 * anything else for a completed task. The entry at index 0 is the one on screen; it is removed
 * only after the hint has been hidden, and then the next entry, if any, is shown.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TaskHintUI : MonoBehaviour
{
    [SerializeField] private Animator animatorTaskHint;
    [SerializeField] private TMP_Text taskHintText;

    [SerializeField] private List<int> taskHintQueue = new List<int>();
    private bool readyToShowTaskHint = true;

    private void Awake()
    {
        // Clears any entries serialized in the inspector so the queue starts empty.
        taskHintQueue.Clear();
    }

    public void AddNextTaskHint(int addedOrCompleted)
    {
        taskHintQueue.Add(addedOrCompleted);

        // While a hint is showing, the new code just waits in the queue.
        if (readyToShowTaskHint == true)
        {
            ShowTaskHint(taskHintQueue[0]);
        }
    }

    private void ShowTaskHint(int addedOrCompleted)
    {
        readyToShowTaskHint = false;

        switch (addedOrCompleted)
        {
            //Task added
            case 0: taskHintText.text = "New task added"; break;
            //Tasks added
            case 1: taskHintText.text = "New tasks added"; break;
            //Task completed
            default: taskHintText.text = "Task completed"; break;
        }

        animatorTaskHint.SetBool("taskHintVisible", true);
        StartCoroutine("HideTaskHint");
    }

    IEnumerator HideTaskHint()
    {
        yield return new WaitForSeconds(3f);
        animatorTaskHint.SetBool("taskHintVisible", false);

        yield return new WaitForSeconds(animatorTaskHint.GetCurrentAnimatorClipInfo(0).Length);
        taskHintQueue.RemoveAt(0);
        ReadyToShowTaskHint();
    }

    private void ReadyToShowTaskHint()
    {
        readyToShowTaskHint = true;
        if (taskHintQueue.Count > 0)
        {
            ShowTaskHint(taskHintQueue[0]);
        }
    }
}
