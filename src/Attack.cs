/*
 * Runs a melee swing for the player: pressing F starts one only when the held item allows
 * attacking and no swing is already running, and a coroutine ends it after 0.6 seconds. DealDamage
 * hits at most one enemy inside a box whose x offset Update mirrors every frame to the player's
 * facing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Attack : MonoBehaviour
{
    public Vector2 attackRange;
    public int attackDamage;
    public LayerMask enemyLayer;
    public Vector3 colliderOffset;
    private bool isAttacking = false;
    /// <summary>
    /// Keeps the configured x offset so the mirroring below can flip its sign each frame without
    /// losing the original value.
    /// </summary>
    private float offsetX;
    public Animator animator;

    void Start()
    {
        offsetX = colliderOffset.x;
    }
    // Update is called once per frame
    void Update()
    {
        // The && short-circuits, so holdingItem is only read while an item is held.
        if (PlayerController.isHoldingItem && PlayerController.holdingItem.GetComponent<Pickable>().canAttack && Input.GetKeyDown(KeyCode.F))
        {
            if (!isAttacking)
            {
                isAttacking = true;
                MeleeAttack();
            }
        }
        if (PlayerController.isFlipped)
        {
            colliderOffset.x = -offsetX; //collider has negative offset if player flipped
        }
        else
        {
            colliderOffset.x = offsetX;
        }
    }

    private void MeleeAttack()
    {
        animator.SetBool("isAttacking", true);
        AudioManager.Instance.PlaySound(AudioManager.Instance.whoosh, 10, 0.3f, 0.7f);
        StartCoroutine("AttackFinished");
    }

    /// <summary>
    /// Called by an animation event on the swing.
    /// </summary>
    private void DealDamage()
    {
        // OverlapBox returns a single collider, so one swing damages at most one enemy even if
        // several overlap the box.
        Collider2D colInfo = Physics2D.OverlapBox(transform.position + colliderOffset, attackRange, 0, enemyLayer);
        if (colInfo != null)
        {
            colInfo.GetComponent<Npc>().TakeDamage(attackDamage);
        }
    }

    private IEnumerator AttackFinished()
    {
        // A fixed lock-out: a new swing can't start until this wait ends.
        yield return new WaitForSeconds(0.6f);
        animator.SetBool("isAttacking", false);
        isAttacking = false;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + colliderOffset, new Vector3(attackRange.x, attackRange.y, 0));
    }
}
