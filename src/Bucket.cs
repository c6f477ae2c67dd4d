/*
 * When the bucket's trigger touches a collider tagged BasementFloor, it stops moving, is drawn
 * behind objects and reports the bring-bucket task to TaskManager.
 */
using UnityEngine;

public class Bucket : MonoBehaviour
{
    private Rigidbody2D rb;
    private SpriteRenderer sr;
    [SerializeField] private Collider2D triggerCollider;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("BasementFloor"))
        {
            // Turning the trigger off stops later contacts from reporting the task again.
            triggerCollider.enabled = false;
            rb.bodyType = RigidbodyType2D.Static;
            sr.sortingLayerName = "ObjectBehind";
            sr.sortingOrder = -5;
            TaskManager.Instance.TaskCompleted(TaskType.Day4BringBucket, true);
        }
    }
}
