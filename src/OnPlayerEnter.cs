using UnityEngine;
using UnityEngine.Events;
using Unity.VisualScripting;

/// <summary>
/// Fires its inspector event each time a collider tagged "Player" enters this trigger.
/// </summary>
public class OnPlayerEnter : MonoBehaviour
{
    [SerializeAs("OnPlayerEnter")][SerializeField] private UnityEvent onPlayerEnter;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            onPlayerEnter.Invoke();
        }
    }
}
