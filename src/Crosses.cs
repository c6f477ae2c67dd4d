/*
 * Flashes a UI Image between two sprites forever: Start caches the Image and starts a coroutine
 * that waits 4 to 12 random seconds, shows the bloody sprite for 0.1 seconds, restores the plain
 * sprite and then starts itself again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Crosses : MonoBehaviour
{
    private Image crossImage;

    [SerializeField] private Sprite cross;
    [SerializeField] private Sprite bloodyCross;

    private void Start()
    {
        crossImage = GetComponent<Image>();

        StartCoroutine(Cross(RandomSeconds()));
    }

    IEnumerator Cross(float sec)
    {
        yield return new WaitForSeconds(sec);
        crossImage.sprite = bloodyCross;
        yield return new WaitForSeconds(0.1f);
        crossImage.sprite = cross;

        StartCoroutine(Cross(RandomSeconds()));
    }

    float RandomSeconds()
    {
        return Random.Range(4f, 12f);
    }

}
