/*
 * Fires an inspector-set event each time a collider tagged Player enters this object's 2D trigger;
 * other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class OnPlayerEnter : MonoBehaviour
{
    [FormerlySerializedAs("OnPlayerEnter")][SerializeField] private UnityEvent onPlayerEnter;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            onPlayerEnter.Invoke();
        }
    }
}
