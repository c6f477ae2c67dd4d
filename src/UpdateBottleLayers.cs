using UnityEngine;

/// <summary>
/// Restacks bottles each frame so lower ones draw in front of higher ones.
/// </summary>
public class UpdateBottleLayers : MonoBehaviour
{
    void Update()
    {
        foreach (Transform childFirst in transform)
        {
            int belowAmount = 0;
            foreach (Transform childSecond in transform)
            {
                // Counts siblings higher than this one; e.g. the lowest of three gets order 14 and
                // z -2.
                if (childFirst.transform.position.y < childSecond.transform.position.y)
                        belowAmount++;

            }
            childFirst.GetComponent<SpriteRenderer>().sortingOrder = 12 + belowAmount;
            // Lower z matches the sort order so nearer bottles are in front for mouse picks too.
            childFirst.transform.position = new Vector3(childFirst.transform.position.x, childFirst.transform.position.y, (-belowAmount));
        }
    }
}
