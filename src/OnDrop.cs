using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// Holds an inspector event that the drop code fires when this object is dropped.
/// </summary>
public class OnDrop : MonoBehaviour
{
    [FormerlySerializedAs("OnDrop")][SerializeField] private UnityEvent dropEvent;

    public void InvokeOnDrop()
    {
        dropEvent.Invoke();
    }
}
