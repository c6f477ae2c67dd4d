/*
 * Lights a candlestick: flames and light turn on, it switches from interactable to pickable, and
 * it counts toward the lit-candles task, moving the day clock once that task reports complete.
 */
using UnityEngine;

public class Candles : MonoBehaviour
{
    [SerializeField] private GameObject flames;
    [SerializeField] private GameObject candleLight;
    public void CandlestickAsItem()
    {
        flames.SetActive(true);
        candleLight.SetActive(true);
        GetComponent<Interactable>().enabled = false;
        GetComponent<Pickable>().enabled = true;
        this.tag = "Pickable";
        // Disables this component, so a later call through an event or script finds it switched
        // off.
        GetComponent<Candles>().enabled = false;
        TaskManager.Instance.AddAmountAndCheck(TaskType.LitCandles, 1);
        if (TaskManager.Instance.IsTaskCompleted(TaskType.LitCandles))
        {
            DayManager.Instance.ChangeTime(2f);
        }
        GetComponent<TextAbove>().objText = "Press E to take";
    }
}
