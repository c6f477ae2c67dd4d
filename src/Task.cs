/*
 * Asset holding a task's text, progress count, target and completion flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Task", menuName = "Scriptable Objects/Task")]
public class Task : ScriptableObject
{
    public string taskText;

    public int requiredAmount;
    public int currentAmount;

    public bool isCompleted;
}
