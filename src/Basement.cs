/*
 * Unlocks the basement stairs while at least one object named Candle is inside this trigger. A
 * counter tracks entries and exits, and CheckIfCanEnter copies the result into the door's
 * needItemToEnter on every change.
 */
using UnityEngine;

public class Basement : MonoBehaviour
{
    private int lightAmount = 0;
    public bool isThereLight = false;
    [SerializeField] private Door stairsToBasement;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "Candle")
        {
            lightAmount++;
            isThereLight = true;
            CheckIfCanEnter();
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name == "Candle")
        {
            lightAmount--;
            // Counting lets several candles overlap, so the light only goes out when the last one
            // leaves.
            if (lightAmount <= 0)
            {
                isThereLight = false;
            }
            CheckIfCanEnter();
        }
    }

    private void CheckIfCanEnter()
    {
        if (isThereLight)
        {
            stairsToBasement.needItemToEnter = false;
        } else
        {
            stairsToBasement.needItemToEnter = true;
        }
    }

}
