/*
 * Toggles the task list panel with Tab through an animator flag, and fills or clears its rows from
 * TaskManager's assigned tasks. hideAnimEnded gates UpdateTasks so the rows are built once, and
 * only DestroyTasks opens the gate again after removing them.
 */
using TMPro;
using UnityEngine;

public class TaskListUI : MonoBehaviour
{
    [SerializeField] private Animator animatorTaskList;
    private bool hideAnimEnded = true;

    public bool isTasksVisible = false;

    [SerializeField] private GameObject taskContainer;
    [SerializeField] private GameObject taskPrefab;

    private void Update()
    {
        if (!DialogueManager.Instance.isDialogueActive)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                isTasksVisible = !isTasksVisible;
                TasksVisible(isTasksVisible);
            }
        }
        else
        {
            // An open dialogue only resets the flag and the animator is not told, so the next Tab
            // press after the dialogue shows the list.
            isTasksVisible = false;
        }
    }

    public void TasksVisible(bool visible)
    {
        animatorTaskList.SetBool("tasksVisible", visible);
    }

    void UpdateTasks()
    {
        if (hideAnimEnded == true)
        {
            hideAnimEnded = false;

            foreach (Task task in TaskManager.Instance.assignedTasks)
            {
                GameObject taskInstance = Instantiate(taskPrefab, taskContainer.transform);

                // A target of 0 shows the text only; a positive target adds progress, so 2 of 5
                // gives "(2/5)"; a negative target leaves the prefab's text unchanged.
                if (task.requiredAmount == 0)
                {
                    taskInstance.GetComponentInChildren<TextMeshProUGUI>().text = "•" + task.taskText;
                }
                else if (task.requiredAmount > 0)
                {
                    taskInstance.GetComponentInChildren<TextMeshProUGUI>().text = "•" + task.taskText + "(" + task.currentAmount + "/" + task.requiredAmount + ")";
                }

                if (task.isCompleted == true)
                {
                    // Completed tasks are underlined rather than removed.
                    taskInstance.GetComponentInChildren<TextMeshProUGUI>().fontStyle = FontStyles.Underline;
                }
            }
        }
    }

    void DestroyTasks()
    {
        foreach (Transform child in taskContainer.transform)
        {
            Destroy(child.gameObject);
        }

        hideAnimEnded = true;
    }
}
