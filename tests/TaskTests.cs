/*
 * Checks the task manager singleton on a fresh day scene. It covers assigning tasks, finishing
 * tasks by amount, resetting, the bed task that follows the day's list, and the queue of hint
 * texts with their animator flag.
 */
using UnityEngine;
using Xunit;

public class TaskTests
{
    [Fact]
    public void TaskIsAssignedOnceAndItsAmountCompletesIt()
    {
        DayScene scene = Scenes.Day();
        TaskManager.Instance.AddTask(TaskType.Pray, false);
        TaskManager.Instance.AddTask(TaskType.Pray, false);
        // Two Pray calls are expected to leave five assigned tasks, counting those the day scene
        // assigns itself.
        Assert.Equal(5, TaskManager.Instance.assignedTasks.Count);

        // Day1KillRats needs two units: the first call leaves it open and the second completes it.
        TaskManager.Instance.AddAmountAndCheck(TaskType.Day1KillRats, 1);
        Assert.False(TaskManager.Instance.IsTaskCompleted(TaskType.Day1KillRats));
        TaskManager.Instance.AddAmountAndCheck(TaskType.Day1KillRats, 1);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day1KillRats));

        TaskManager.Instance.ResetTasks();
        Assert.Empty(TaskManager.Instance.assignedTasks);
        // Reset also has to zero the progress stored on the scene's task entry, which is indexed
        // by the enum value.
        Assert.Equal(0, scene.tasks[(int)TaskType.Day1KillRats].currentAmount);
        Assert.False(TaskManager.Instance.IsTaskCompleted(TaskType.Day1KillRats));
    }

    [Fact]
    public void GoToBedIsAssignedOnceTheDaysTasksAreDone()
    {
        Scenes.Day();
        foreach (TaskType task in Day1.day1Tasks)
        {
            // GoToBed is checked before every completion, so it must stay unassigned until the
            // last of the day's tasks completes.
            Assert.False(TaskManager.Instance.IsTaskAssigned(TaskType.GoToBed));
            TaskManager.Instance.TaskCompleted(task, false);
        }
        Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.GoToBed));
    }

    [Fact]
    public void HintsShowOneAtATimeAndHideAfterThreeSeconds()
    {
        DayScene scene = Scenes.Day();
        // Reads the hint UI's private animator by field name to watch its visibility flag.
        Animator hint = Engine.Get<Animator>(scene.hintText.GetComponent<TaskHintUI>(), "animatorTaskHint");
        Assert.Equal("New tasks added", scene.hintText.text);
        TaskManager.Instance.TaskCompleted(TaskType.Day1SortBooks, true);
        TaskManager.Instance.AddTask(TaskType.Pray, true);

        // The opening hint holds three seconds: it is still visible at 2.9 and hidden by 3.1.
        scene.Run(2.9f);
        Assert.Equal("New tasks added", scene.hintText.text);
        Assert.True(hint.GetBool("taskHintVisible"));
        scene.Run(0.2f);
        Assert.False(hint.GetBool("taskHintVisible"));
        scene.Run(1f);
        Assert.Equal("Task completed", scene.hintText.text);
        scene.Run(4f);
        // Queued hints show in order, one at a time, so the addition appears only after the
        // completion hint has had its turn.
        Assert.Equal("New task added", scene.hintText.text);
    }
}
