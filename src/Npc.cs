/*
 * Walks a nun or rat sideways and turns it around at random intervals or when it hits a wall.
 * FixedUpdate runs Flip, which reverses both the facing and the sign of speed, then sets
 * horizontal velocity from speed while keeping vertical velocity. Player triggers halt an NPC
 * marked stopNearPlayer and make it face the player until the player leaves. TakeDamage tints the
 * sprite, knocks the body upward and, for rats, counts the first lethal hit toward a kill task.
 */
using System.Collections;
using UnityEngine;

public class Npc : MonoBehaviour
{
    public enum NpcType { Nun, Rat }

    public NpcType npcType;

    [SerializeField] private GameObject player;

    private Rigidbody2D npcRb;
    private SpriteRenderer npcSpriteRenderer;

    [SerializeField] private int health;
    [SerializeField] private float speed;
    [SerializeField] private bool canMove = true;
    [SerializeField] private bool canFlip = true;
    [SerializeField] private bool stopNearPlayer;
    [SerializeField] private bool playerIsNear;
    [SerializeField] private float flipTimeMin;
    [SerializeField] private float flipTimeMax;
    private float flipTime;
    private float flipTimeCounter;
    /// <summary>
    /// Starts true while the counter starts at zero, so the first Flip runs at once and leaves the
    /// NPC unflipped with speed negated.
    /// </summary>
    private bool isFlipped = true;

    private Pickable pickable;

    [SerializeField] private Color hitColor;
    [SerializeField] private float hitColorTime;
    private Color defaultColor;
    private bool hitWall;

    [SerializeField] private Animator animator;

    [SerializeField] private Task task;

    private void Start()
    {
        npcRb = GetComponent<Rigidbody2D>();
        npcSpriteRenderer = GetComponent<SpriteRenderer>();
        defaultColor = npcSpriteRenderer.color;
    }

    private void FixedUpdate()
    {
        if (canFlip)
        {
            Flip();
        }

        if (canMove)
        {
            // Only x is driven; keeping the current y lets gravity and the upward knock from
            // TakeDamage act.
            npcRb.linearVelocity = new Vector2(speed, npcRb.linearVelocity.y);
        }

        if (stopNearPlayer && playerIsNear)
        {
            // Facing the player: flipX is true when the player is to the right.
            if (player.transform.position.x > transform.position.x)
            {
                npcSpriteRenderer.flipX = true;
            }
            else
            {
                npcSpriteRenderer.flipX = false;
            }
        }
        else
        {
            // Sets the patrol facing on each physics step, which undoes the player-facing choice
            // once the player is gone.
            npcSpriteRenderer.flipX = isFlipped; 
        }
    }

    private void Flip()
    {
        // Either the random timer has run out or a wall contact was flagged since the last step.
        if (flipTimeCounter <= 0 || hitWall)
        {
            if (isFlipped)
            {
                isFlipped = false;
            }
            else
            {
                isFlipped = true;
            }

            flipTime = Random.Range(flipTimeMin, flipTimeMax);
            flipTimeCounter = flipTime;
            // Reversing the sign turns the walk around; for speed 2, the NPC walks at -2 until the
            // next flip.
            speed *= -1f;

            npcSpriteRenderer.flipX = isFlipped;

            // An Outline child is mirrored by scale rather than flipX, so it turns with the
            // sprite: scale x is 1 when flipped and -1 otherwise.
            if (transform.childCount > 0)
            {
                if (transform.GetChild(0).name == "Outline")
                {
                    if (isFlipped)
                    {
                        transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                    }
                    else
                    {
                        transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
                    }
                }
            }

            if (hitWall)
            {
                // Cleared so that one wall contact causes one turn.
                hitWall= false;
            }
        }

        // Counts down by the step's time, so each interval lasts flipTime seconds.
        flipTimeCounter -= Time.deltaTime;
    }

    public void TakeDamage(int damage)
    {
        StartCoroutine(HitColor());
        // Impulse along the NPC's local up, applied to every NPC type.
        npcRb.AddForce(transform.up * 2f, ForceMode2D.Impulse);
        health -= damage;

        if (npcType == NpcType.Rat)
        {
            // Health can go below zero; only the hit that brings it to zero counts the kill and sets
            // up the death.
            if (health <= 0 && health + damage > 0)
            {
                // For health 3, a 5-damage hit leaves -2 and counts, since -2 + 5 = 3 > 0; a
                // further hit leaves -7 and does not, since -7 + 5 = -2.
                TaskManager.Instance.AddAmountAndCheck(TaskType.Day1KillRats, 1);
                animator.SetBool("isDead", true);

                // Switching to Dynamic lets the corpse fall, starting with an upward velocity of
                // 2.
                npcRb.bodyType = RigidbodyType2D.Dynamic;
                npcRb.linearVelocityY = 2f;

                if (TaskManager.Instance.IsTaskCompleted(TaskType.Day1KillRats))
                {
                    // Runs only on the kill that completes the task.
                    DayManager.Instance.ChangeTime(2f);
                }
            }

            AudioManager.Instance.PlaySound(AudioManager.Instance.ratHit, 9, 0.2f, 1f);
        }
    }

    IEnumerator HitColor()
    {
        npcSpriteRenderer.color = hitColor;
        yield return new WaitForSeconds(hitColorTime);
        npcSpriteRenderer.color = defaultColor;
    }

    /// <summary>
    /// Moves child 0 into the NPC's own parent and shows it before destroying the NPC, so that
    /// child outlives it.
    /// </summary>
    public void ReplaceCorpse()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).parent = transform.parent;

        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Applies only to NPCs set to stop near the player; others ignore the player trigger.
        if (col.CompareTag("Player") && stopNearPlayer)
        {
            canMove = false;
            canFlip = false;
            playerIsNear = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && stopNearPlayer)
        {
            canMove = true;
            canFlip = true;
            playerIsNear = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Walls"))
        {
            // Only flags the contact; Flip turns the NPC on its next run.
            hitWall = true;
        }
    }
}
