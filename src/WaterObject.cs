/*
 * Reacts to this object falling into a Water trigger: named story items call Day4 or Day6 scripts,
 * Comb and Cross also lower the ending score by 1, and then any object splashes and is destroyed.
 */
using UnityEngine;

public class WaterObject : MonoBehaviour
{
    [SerializeField] private Day4 day4Script;
    [SerializeField] private Day6 day6Script;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Water"))
        {
            if (gameObject.name == "Comb")
            {
                day4Script.MavkaAnim();
                TaskManager.Instance.AddEndingScore(-1);
            }
            else if (gameObject.name == "RatCorpse3")
            {
                day4Script.MavkaWhiteRatDialogue();
            }
            else if (gameObject.name == "Cross")
            {
                day6Script.CrossThrownInRiver();
                TaskManager.Instance.AddEndingScore(-1);
            }

            AudioManager.Instance.PlaySound(AudioManager.Instance.waterSplash, 24, 1f, 1.0f);
            // The water's child 0 is moved to the drop point and its animator plays the splash
            // there.
            other.transform.GetChild(0).transform.position = transform.position;
            other.transform.GetChild(0).GetComponent<Animator>().SetTrigger("makeSplash");
            Destroy(gameObject);
        }
    }
}
