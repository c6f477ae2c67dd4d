/*
 * Each frame, orders the bottles under this object by height. A bottle with n siblings higher than
 * it gets sorting order 12+n and z of -n, so lower bottles draw in front. Bottles at y 0, 1 and 2
 * get 14, 13 and 12; equal heights tie.
 */
using UnityEngine;

public class UpdateBottleLayers : MonoBehaviour
{
    void Update()
    {
        foreach (Transform bottle in transform)
        {
            int belowAmount = 0;
            foreach (Transform otherBottle in transform)
            {
                if (bottle.transform.position.y < otherBottle.transform.position.y)
                        belowAmount++;

            }
            bottle.GetComponent<SpriteRenderer>().sortingOrder = 12 + belowAmount;
            bottle.transform.position = new Vector3(bottle.transform.position.x, bottle.transform.position.y, (-belowAmount));
        }
    }
}
