using UnityEngine;
using UnityEngine.Events;
using Unity.VisualScripting;

/// <summary>
/// Holds an inspector event that the drop code fires when this object is dropped.
/// </summary>
public class OnDrop : MonoBehaviour
{
    [SerializeAs("OnDrop")][SerializeField] private UnityEvent dropEvent;

    public void InvokeOnDrop()
    {
        dropEvent.Invoke();
    }
}
