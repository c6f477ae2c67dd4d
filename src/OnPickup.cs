/*
 * Holds an inspector-set event fired by InvokeOnPickup, plus a public dropHoldingItem flag, true
 * by default, for callers to read.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class OnPickup : MonoBehaviour
{
    [FormerlySerializedAs("OnPickup")][SerializeField] private UnityEvent pickupEvent;

    public bool dropHoldingItem = true;

    public void InvokeOnPickup()
    {
        pickupEvent.Invoke();
    }
}
