using UnityEngine;
using UnityEngine.Events;
using Unity.VisualScripting;

/// <summary>
/// Holds an inspector event that the pickup code can fire when this object is picked up.
/// </summary>
public class OnPickup : MonoBehaviour
{
    [SerializeAs("OnPickup")][SerializeField] private UnityEvent pickupEvent;

    public bool dropHoldingItem = true;

    public void InvokeOnPickup()
    {
        pickupEvent.Invoke();
    }
}
