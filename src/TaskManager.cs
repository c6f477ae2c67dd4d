using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assigns, counts and completes the day's tasks and hands their hints to TaskHintUI. Once the
/// current day's tasks are done, it assigns GoToBed so the bed can end the day.
/// </summary>
public class TaskManager : MonoBehaviour
{
    public static TaskManager Instance;

    /// <summary>
    /// One Task asset per TaskType, in the enum's order.
    /// </summary>
    [SerializeField] private Task[] tasks;
    [SerializeField] private TaskHintUI taskHintUI;

    public List<Task> assignedTasks = new List<Task>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// A task already assigned is not added again and shows no hint.
    /// </summary>
    public void AddTask(TaskType taskType, bool showTaskHint)
    {
        Task task = tasks[(int)taskType];

        if (!assignedTasks.Contains(task))
        {
            assignedTasks.Add(task);

            if (showTaskHint)
            {
                taskHintUI.AddNextTaskHint(0);
            }
        }
    }

    public void AddMultipleTasks(TaskType[] taskTypes, bool showTaskHint)
    {
        foreach (TaskType taskType in taskTypes)
        {
            AddTask(taskType, false);
        }

        if (showTaskHint)
        {
            taskHintUI.AddNextTaskHint(1);
        }
    }

    public void TaskCompleted(TaskType taskType, bool showTaskHint)
    {
        tasks[(int)taskType].isCompleted = true;

        if (showTaskHint)
        {
            taskHintUI.AddNextTaskHint(2);
        }

        CheckDayTasks();
    }

    public bool IsTaskCompleted(TaskType taskType)
    {
        return tasks[(int)taskType].isCompleted;
    }

    public bool IsTaskAssigned(TaskType taskType)
    {
        return assignedTasks.Contains(tasks[(int)taskType]);
    }

    public void AddAmountAndCheck(TaskType taskType, int amount)
    {
        SetAmountAndCheck(taskType, tasks[(int)taskType].currentAmount + amount);
    }

    /// <summary>
    /// The task is completed, with its hint, once the amount reaches the required amount.
    /// </summary>
    public void SetAmountAndCheck(TaskType taskType, int amount)
    {
        Task task = tasks[(int)taskType];
        task.currentAmount = amount;

        if (!task.isCompleted && task.currentAmount >= task.requiredAmount)
        {
            TaskCompleted(taskType, true);
        }
    }

    /// <summary>
    /// Tasks are assets that outlive a scene, so their amounts and completion are cleared too.
    /// </summary>
    public void ResetTasks()
    {
        assignedTasks.Clear();

        foreach (Task task in tasks)
        {
            task.currentAmount = 0;
            task.isCompleted = false;
        }
    }

    public void AddEndingScore(int score)
    {
        FindFirstObjectByType<EndingScore>().endingScore += score;
    }

    /// <summary>
    /// Counts the completed tasks among the current day's tasks against that day's amount.
    /// </summary>
    private void CheckDayTasks()
    {
        TaskType[] dayTasks;
        int dayTaskAmount;

        switch (DayManager.Instance.currentDay)
        {
            case 1: dayTasks = Day1.day1Tasks; dayTaskAmount = Day1.dayTaskAmount; break;
            case 2: dayTasks = Day2.day2Tasks; dayTaskAmount = Day2.dayTaskAmount; break;
            case 3: dayTasks = Day3.day3Tasks; dayTaskAmount = Day3.dayTaskAmount; break;
            case 4: dayTasks = Day4.day4Tasks; dayTaskAmount = Day4.dayTaskAmount; break;
            case 5: dayTasks = Day5.day5Tasks; dayTaskAmount = Day5.dayTaskAmount; break;
            case 6: dayTasks = Day6.day6Tasks; dayTaskAmount = Day6.dayTaskAmount; break;
            case 7: dayTasks = Day7.day7Tasks; dayTaskAmount = Day7.dayTaskAmount; break;
            case 8: dayTasks = Day8.day8Tasks; dayTaskAmount = Day8.dayTaskAmount; break;
            default: return;
        }

        int completedAmount = 0;
        foreach (TaskType taskType in dayTasks)
        {
            if (IsTaskCompleted(taskType))
            {
                completedAmount++;
            }
        }

        if (completedAmount >= dayTaskAmount)
        {
            AddTask(TaskType.GoToBed, true);
        }
    }
}
