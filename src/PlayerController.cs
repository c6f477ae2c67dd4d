/*
 * Drives the 2D player. Update reads ground contact and input, FixedUpdate applies the horizontal
 * velocity, and the trigger callbacks turn tagged colliders into static flags that other scripts
 * read or set. The static flags cover building, room, outside, cave, door and focus point, and
 * canMove is the one the day scripts use to freeze the player. Pickable and Interactable colliders
 * in range are kept in a set, and each frame the nearest one is outlined and labelled. E passes
 * that nearest object to Pickup, which parents it to the hand anchor, and Q drops the held item.
 * Doors open with the key named by their Door component.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private Rigidbody2D playerRb;
    [SerializeField] private LayerMask groundLayer;
    private GlobalLight globalLight;
    /// <summary>
    /// These zone flags are static, so every script reads the same values and they outlive scene
    /// loads. The trigger callbacks below keep them current.
    /// </summary>
    public static bool isInBuilding;
    public static bool isInRoom;
    public static GameObject inRoom;
    public static bool isOutside;
    public static GameObject inOutside;
    public static bool isInCave;
    public static GameObject inCave;
    public static bool isInFocusPoint;
    public static GameObject inFocusPoint;
    private bool isNearDoor;
    public static KeyCode nearDoorKey;
    public static GameObject nearDoor;
    public static bool canEnterDoor = true;
    public static GameObject currentClosestObject;
    /// <summary>
    /// A set, so repeated enter events for one collider add it only once. Only exit events remove
    /// entries.
    /// </summary>
    private HashSet<Collider2D> objectsInTrigger = new HashSet<Collider2D>();
    public static bool canDrop = true;
    public static bool canPickup = true;
    
    //Walk
    [SerializeField] private float speedInside;
    [SerializeField] private float speedOutside;
    [SerializeField] private float sprintMultiplier;
    /// <summary>
    /// Assigned only from speedInside or speedOutside by the building triggers and by Falling.
    /// Until one of those runs it stays 0, and Walk produces no horizontal motion.
    /// </summary>
    private float speed;
    private bool sprint;
    private float currentSprintMultiplier;
    private float playerVelocityX;
    private float moveDirX;
    /// <summary>
    /// Static and written by other scripts, such as the day controllers that freeze and release the
    /// player. Update and Walk check it together with the pause flag.
    /// </summary>
    public static bool canMove;

    //Flip
    public static bool isFlipped;

    //Jump
    [SerializeField] private float jumpForce;
    [SerializeField] private float coyoteTime;
    private bool isGrounded;
    private bool isJumping;
    /// <summary>
    /// Refilled to coyoteTime on each grounded frame and counted down while airborne, so a jump
    /// stays possible for coyoteTime seconds after leaving the ground.
    /// </summary>
    private float coyoteTimeCounter;

    //Pickup
    [SerializeField] private GameObject aikaHand;
    [SerializeField] private GameObject itemPos;
    public static bool isHoldingItem;
    public static GameObject holdingItem;

    //Animations
    [SerializeField] private Animator animator;

    //Overlay
    [SerializeField] private GameObject overlay;

    //Menu
    [SerializeField] private GameObject menu;

    //Room Manager
    [SerializeField] private GameObject roomManagerObj;
    private RoomManager roomManager;

    //Text Above
    [SerializeField] private TMPro.TextMeshProUGUI textAbove;
    [SerializeField] private GameObject textAboveObj;

    // Falling
    private float normalGravity;
    private float normalSpeed;
    [SerializeField]
    private PhysicsMaterial2D noFriction;

    private void Start()
    {
        playerRb = GetComponent<Rigidbody2D>();
        roomManager = roomManagerObj.GetComponent<RoomManager>();
        globalLight = GameObject.Find("Light").GetComponent<GlobalLight>();

        // isHoldingItem is static and may carry a value from an earlier scene. It is rebuilt from
        // whether the hand anchor already holds an object.
        if (itemPos.transform.childCount > 0)
        {
            isHoldingItem = true;
        }
        else
        {
            isHoldingItem = false;
        }

        // Saved once, so BiggerJump and Falling can return to the inspector gravity after changing
        // it.
        normalGravity = playerRb.gravityScale;
    }

    private void Update()
    {
        // Refreshed before input is read, so Jump sees this frame's coyote counter.
        isGrounded = playerRb.IsTouchingLayers(groundLayer);

        if (isGrounded)
        {
            isJumping = false;
            coyoteTimeCounter = coyoteTime;
            // While airborne, the frictionless material lets the collider slide along surfaces. On
            // the ground, setting null restores the collider's own friction.
            playerRb.sharedMaterial = null;
        }
        else
        {
            coyoteTimeCounter -= Time.deltaTime;
            playerRb.sharedMaterial = noFriction;
        }

        if (canMove && !CanvasManager.Instance.pause)
        {
            CheckInput();

            if (moveDirX < 0)
            {
                // Facing is mirrored through the x scale, and zero input keeps the last facing.
                // Pickup copies this scale onto held items.
                transform.localScale = new Vector3(-1, 1, 1);
                isFlipped = true;
            }
            else if (moveDirX > 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
                isFlipped = false;
            }
        }
        else
        {
            // While frozen or paused, both velocity axes are zeroed every frame and the walk
            // animations are cleared.
            playerRb.linearVelocity = Vector2.zero;
            moveDirX = 0;

            animator.SetBool("isWalking", false);
            animator.SetBool("isRunning", false);
        }

        if (objectsInTrigger.Count > 0)
        {
            ClosestObject();
        }
        else
        {
            // Clears currentClosestObject when nothing is in range, since ClosestObject is not
            // called then.
            currentClosestObject = null;
        }

        
    }

    private void FixedUpdate()
    {
        Walk();
    }

    private void CheckInput()
    {
        moveDirX = Input.GetAxisRaw("Horizontal");
        sprint = Input.GetKey(KeyCode.LeftShift);

        //Drop item
        if (Input.GetKeyDown(KeyCode.Q) && canDrop)
        {
            DropItem();
        }

        //Pickup or Interact object
        if (Input.GetKeyDown(KeyCode.E))
        {
            Pickup(GetClosestObject());
        }

        //Jump
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // Releasing Space closes any remaining coyote window until the next grounded frame
            // refills it.
            coyoteTimeCounter = 0;
        }

        //Doors
        if (isNearDoor && PlayerController.canEnterDoor)
        {
            // A and D are also the movement keys, so a door bound to one of them opens while the
            // key is held. Any other key needs a fresh press.
            if (nearDoorKey == KeyCode.A || nearDoorKey == KeyCode.D)
            {
                if (Input.GetKey(nearDoorKey))
                {
                    EnterDoor();
                }
            }
            else
            {
                if (Input.GetKeyDown(nearDoorKey))
                {
                    EnterDoor();
                }
            }
        }
    }

    private void Walk()
    {
        if (canMove && !CanvasManager.Instance.pause)
        {
            if (moveDirX == 0)
            {
                animator.SetBool("isWalking", false);
                animator.SetBool("isRunning", false);
            }
            else if (moveDirX != 0)
            {
                if (sprint)
                {
                    currentSprintMultiplier = sprintMultiplier;
                    animator.SetBool("isRunning", true);
                }
                else
                {
                    currentSprintMultiplier = 1;
                    animator.SetBool("isRunning", false);
                }
                animator.SetBool("isWalking", true);
            }

            // Example: moveDirX -1, speed 3 and sprintMultiplier 1.5 give -4.5. Vertical velocity
            // is kept, so gravity and jumps are unaffected.
            playerVelocityX = moveDirX * speed * currentSprintMultiplier;
            playerRb.linearVelocity = new Vector2(playerVelocityX, playerRb.linearVelocity.y);
        }
        
    }

    /// <summary>
    /// Called by the walk animation. The surface check goes building, then outside,
    /// then cave, so overlapping flags resolve in that order.
    /// </summary>
    public void PlayWalkSound()
    {
        if(isInBuilding)
        {
            AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walk, 0);
        }
        else if (isOutside)
        {
            AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walkSnow, 0);
        }
        else if (isInCave)
        {
            AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walkCave, 0);
        }
    }

    private void Jump()
    {
        // Only jump when grounded
        if (coyoteTimeCounter > 0f && !isJumping)
        {
            // isJumping is cleared only on the ground, so a single jump is allowed per airborne
            // stretch.
            isJumping = true;
            // The vertical velocity is replaced, not added to, so the jump height does not depend
            // on the speed while falling.
            playerRb.linearVelocity = new Vector2(playerRb.linearVelocity.x, jumpForce);
        }
    }

    public void BiggerJump(bool isBiggerJump)
    {
        if (isBiggerJump)
        {
            // The bigger jump uses gravity 1 and force 5. Turning it off restores the saved
            // gravity but sets jumpForce to 4, not to the inspector value.
            playerRb.gravityScale = 1f;
            jumpForce = 5f;
        }
        else
        {
            playerRb.gravityScale = normalGravity;
            jumpForce = 4f;
        }
    }

    public void Falling(bool isFalling)
    {
        if (isFalling)
        {
            animator.Play("PlayerFall");
            // Each call divides the current speed by three, so 3 becomes 1 and two calls in a row
            // leave one ninth. Landing sets speedInside whatever the speed was before.
            playerRb.gravityScale = 0.025f;
            speed = speed / 3;
            playerRb.sharedMaterial = noFriction;
        }
        else
        {
            // The landing branch runs when the player touches a Ground-tagged trigger. It plays a
            // cave footstep and resets gravity, speed and friction.
            AudioManager.Instance.PlayRandomSound(AudioManager.Instance.walkCave, 0);
            animator.SetTrigger("landed");
            playerRb.gravityScale = normalGravity;
            speed = speedInside;
            playerRb.sharedMaterial = null;
        }
    }

    private GameObject GetClosestObject()
    {
        GameObject closest = null;
        float closestDistance = Mathf.Infinity;
        Vector3 playerPosition = transform.position;

        foreach (Collider2D col in objectsInTrigger)
        {
            // Squared distance ranks objects the same as true distance without a square root. The
            // strict comparison keeps the first of equal distances in the set's unspecified order.
            // An empty set returns null.
            float distance = (col.transform.position - playerPosition).sqrMagnitude;
            if(distance < closestDistance)
            {
                closestDistance = distance;
                closest = col.gameObject;
            }
        }
        return closest;
    }

    private void ClosestObject()
    {
        GameObject closestObject = GetClosestObject();

        // Highlighting is redone only when the nearest object changes. A change in dialogue state
        // or held item is not shown until another object becomes nearest.
        if(closestObject != currentClosestObject)
        {
            currentClosestObject = closestObject;

            // The label is hidden first, and only the highlight calls with text below show it
            // again.
            textAboveObj.SetActive(false);
            
            foreach (Collider2D col in objectsInTrigger)
            {
                if(col.gameObject != closestObject)
                {
                    HighlightObject(col.gameObject, false, false);

                    if(col.CompareTag("Interactable"))
                    {
                        col.GetComponent<Interactable>().inRange = false;
                    }
                }  
                else if(col.gameObject == closestObject)
                {  
                    if(!col.CompareTag("Interactable"))
                    {
                        HighlightObject(col.gameObject, true, true);
                    }
                    else if(DialogueManager.Instance.isDialogueActive)
                    {
                        // While a dialogue runs, an interactable stays unlit and its inRange is
                        // left unchanged.
                        HighlightObject(col.gameObject, false, false);
                    }
                    else
                    {
                        Interactable interactable = col.GetComponent<Interactable>();
                        interactable.inRange = true;

                        // Interactables that need no item, or that force an outline, always light
                        // up. The others light up only when the held item's name equals
                        // requiredItemName, though inRange is set true either way.
                        if(!interactable.requiresItem || interactable.forceOutline)
                        {
                            HighlightObject(col.gameObject, true, true);
                        }
                        else 
                        {
                            if(isHoldingItem && interactable.requiredItemName == holdingItem.name)
                            {
                                HighlightObject(col.gameObject, true, true);
                            }
                        }
                    }   
                }
            }
        }
    }

    private void HighlightObject(GameObject obj, bool highlight, bool addText)
    {
        SpriteRenderer objRend = obj.GetComponent<SpriteRenderer>();
        TextAbove objTextAbove = obj.GetComponent<TextAbove>();

        OutlineVisible(obj, highlight);

        if(highlight)
        {
            if(objRend != null)
            {
                // Sorting order 1 draws the highlighted sprite above neighbours left at 0.
                objRend.sortingOrder = 1;
            }
        }
        else
        {
            if (objRend != null)
            {
                objRend.sortingOrder = 0;
            }
        }

        if(addText)
        {
            // addText requires the object to have a TextAbove component. The label is placed at
            // the object's position plus its textOffset.
            textAbove.text = objTextAbove.objText;
            textAboveObj.transform.position = obj.transform.position + objTextAbove.textOffset;
            textAboveObj.SetActive(true);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Door") || col.gameObject.CompareTag("Stairs"))
        {
            isNearDoor = true;
            nearDoor = col.gameObject;
            // Door and Stairs colliders must carry a Door component, whose key is the one
            // CheckInput waits for.
            nearDoorKey = nearDoor.GetComponent<Door>().key;
        }

        if (col.gameObject.CompareTag("Building"))
        {
            globalLight.PlayerInsideLight();
        }

        if (col.gameObject.CompareTag("Room"))
        {
            roomManager.RoomEntered(col.gameObject.name, true);
        }

        if(col.gameObject.CompareTag("Outside"))
        {
            roomManager.OutsideEntered(col.gameObject.name, true);
        }

        if(col.gameObject.CompareTag("Cave"))
        {
            roomManager.CaveEntered(col.gameObject.name, true);
        }

        if (col.CompareTag("Pickable") || col.CompareTag("Interactable"))
        {
            // Only Pickable and Interactable tags become candidates for the nearest-object search.
            objectsInTrigger.Add(col);
        }

        if (col.CompareTag("FocusPoint"))
        {
            isInFocusPoint = true;
            inFocusPoint = col.gameObject;
        }

        if(col.CompareTag("Ground"))
        {
            // Touching a Ground-tagged trigger ends a fall started by Falling(true).
            Falling(false);
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Room"))
        {
            // Stay reasserts these flags on every physics step while colliders overlap. A flag
            // cleared by leaving one collider is set again by another that still overlaps. Inside
            // a Building, speed is reassigned to speedInside on each step.
            isInRoom = true;
            inRoom = col.gameObject;
        }

        if (col.gameObject.CompareTag("Building"))
        {
            isInBuilding = true;
            speed = speedInside;
        }

        if (col.gameObject.CompareTag("Outside"))
        {
            isOutside = true;
            inOutside = col.gameObject;
        }

        if (col.CompareTag("Cave"))
        {
            isInCave = true;
            inCave = col.gameObject;
        }

        if (col.gameObject.CompareTag("Door") || col.gameObject.CompareTag("Stairs"))
        {
            isNearDoor = true;
            nearDoor = col.gameObject;
            nearDoorKey = nearDoor.GetComponent<Door>().key;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Building"))
        {
            isInBuilding = false;
            speed = speedOutside;
            // Leaving a building switches to outdoor speed and lighting. The indoor light was set
            // on Enter and the indoor flag on Stay.
            globalLight.PlayerOutsideLight();
        }

        if (col.gameObject.CompareTag("Room"))
        {
            isInRoom = false;
            roomManager.RoomEntered(col.gameObject.name, false); 
        }

        if (col.gameObject.CompareTag("Outside"))
        {
            isOutside = false;
            roomManager.OutsideEntered(col.gameObject.name, false);
        }

        if (col.gameObject.CompareTag("Door") || col.gameObject.CompareTag("Stairs"))
        {
            isNearDoor = false;
            nearDoor = null;
            nearDoorKey = KeyCode.None;
        }

        if(col.CompareTag("Pickable") || col.CompareTag("Interactable")) 
        {
            // Leaving removes the object as a candidate, hides its outline, and hides its label if
            // it was the nearest. Update recalculates currentClosestObject.
            objectsInTrigger.Remove(col);

            OutlineVisible(col.gameObject, false);

            if (col.CompareTag("Interactable"))
            {
                col.gameObject.GetComponent<Interactable>().inRange = false;
            }

            if (col.gameObject == currentClosestObject)
            {
                if(textAboveObj != null)
                    textAboveObj.SetActive(false);
            }
        }

        if(col.CompareTag("FocusPoint"))
        {
            isInFocusPoint = false;
        }

        if (col.CompareTag("CutScene"))
        {
            // A CutScene-tagged collider is destroyed once the player leaves it, so each one is
            // passed only once.
            Destroy(col.gameObject);
        }

        if (col.CompareTag("Cave"))
        {
            // Leaving a cave only clears the flag. Unlike Room and Outside, it sends no notice to
            // RoomManager.
            isInCave = false;  
        }
    }

    private void OutlineVisible(GameObject item, bool visible)
    {
        // Outlines are child objects tagged Outline. The first child is checked directly;
        // otherwise every child is scanned and each non-outline child is logged.
        if (item.transform.childCount == 0)
        {
            Debug.Log(item.name + " has no child, can't draw Outline");
            return;
        }

        if (item.transform.GetChild(0).gameObject.CompareTag("Outline"))
        {
            item.transform.GetChild(0).gameObject.SetActive(visible);
        }
        else
        {
            Debug.Log(item.name + " first child is not Outline.");

            foreach (Transform child in item.transform)
            {
                if (child.gameObject.CompareTag("Outline"))
                {
                    child.gameObject.SetActive(visible);
                }
                else
                {
                    Debug.Log(item.name + "/" + child.gameObject.name + " is not Outline.");
                }
            }
        }
    }

    public void IsHoldingItem(bool isHolding)
    {
        isHoldingItem = isHolding;

        // Passing false also clears the holdingItem reference; passing true leaves it unchanged.
        if(isHoldingItem == false)
        {
            holdingItem = null;
        }

        animator.SetBool("isHolding", isHoldingItem);
        aikaHand.SetActive(isHolding);
    }

    public void Pickup(GameObject item)
    {
        if(item != null)
        {
            // A null item arrives when E is pressed with nothing in range. Interactable objects
            // pass through this method without effect.
            if(item.CompareTag("Pickable"))
            {
                if(canPickup)
                {
                    if (item.GetComponent<OnPickup>() != null)
                    {
                        OnPickup itemOnPickup = item.GetComponent<OnPickup>();

                        // With an OnPickup, dropHoldingItem decides the outcome. When true, the
                        // current item is dropped before the callback. When false, a held item
                        // stays in hand and the new one is not taken, though its callback still
                        // runs.
                        if(itemOnPickup.dropHoldingItem && isHoldingItem)
                        {
                            DropItem();
                        }

                        itemOnPickup.InvokeOnPickup();

                        if (!itemOnPickup.dropHoldingItem && isHoldingItem)
                        {
                            item = null;
                        }                            
                    }
                    else
                    {
                        // When there is no OnPickup and canDrop is false, the current item stays in
                        // the hand and the new one is not taken.
                        if(isHoldingItem && canDrop)
                        {
                            DropItem();
                        }
                        else if (isHoldingItem)
                        {
                            item = null;
                        }
                    }

                    // Reached only when the item is to be taken. With an empty hand, the item is
                    // always taken.
                    if(item != null)
                    {
                        isHoldingItem = true;
                        holdingItem = item;
                        Pickable pickableItem = item.GetComponent<Pickable>();
                        pickableItem.SetUpPickupItem();

                        animator.SetBool("isHolding", true);

                        aikaHand.SetActive(true);

                        // Copying the player's scale makes the item face the same way, and flipY
                        // then mirrors it vertically.
                        item.transform.localScale = transform.localScale;

                        item.transform.parent = itemPos.transform;
                        item.transform.rotation = itemPos.transform.rotation;

                        if(pickableItem.flipY)
                        {
                            item.transform.localScale = new Vector3(item.transform.localScale.x, -item.transform.localScale.y, item.transform.localScale.z);
                        }

                        if (!isFlipped)
                        {
                            
                            // The holding angle and the x offset are mirrored with the facing.
                            // Example: offset (0.2, 0.1, 0) places the item 0.2 right of the
                            // anchor when facing right and 0.2 left when facing left, 0.1 above in
                            // both cases.
                            item.transform.Rotate(Vector3.forward, -pickableItem.itemHoldingAngle);

                            item.transform.position = new Vector3(itemPos.transform.position.x + pickableItem.itemHoldingOffset.x, itemPos.transform.position.y + pickableItem.itemHoldingOffset.y, itemPos.transform.position.z + pickableItem.itemHoldingOffset.z);
                        }
                        else if (isFlipped)
                        {
                            item.transform.Rotate(Vector3.forward, pickableItem.itemHoldingAngle);
                            item.transform.position = new Vector3(itemPos.transform.position.x - pickableItem.itemHoldingOffset.x, itemPos.transform.position.y + pickableItem.itemHoldingOffset.y, itemPos.transform.position.z + pickableItem.itemHoldingOffset.z);
                        }
                    }
                }
               
            }
        }
    }

    public void DropItem()
    {
        if(isHoldingItem)
        {
            if (holdingItem.GetComponent<OnDrop>() != null)
            {
                // OnDrop runs while the item is still marked as held.
                holdingItem.GetComponent<OnDrop>().InvokeOnDrop();
            }

            // holdingItem is not cleared here. It keeps pointing at the dropped object until
            // IsHoldingItem(false) or the next pickup replaces it, and readers check isHoldingItem
            // before using it.
            isHoldingItem = false;
            Pickable pickableItem = holdingItem.GetComponent<Pickable>();

            // The dropped item starts with the player's last walking speed and current vertical
            // speed, so it keeps moving with them.
            Vector2 startVelocity = new Vector2(playerVelocityX, playerRb.linearVelocity.y);

            pickableItem.SetUpDropItem(startVelocity);
            
            animator.SetBool("isHolding", false);
            aikaHand.SetActive(false);
        }
    }

    private void EnterDoor()
    {
        // A door that needs no item opens at once. Otherwise the held item's name must match
        // itemToEnter, or the door's dialogue plays instead. Both movement and further door entry
        // are switched off before the door runs.
        if (!nearDoor.GetComponent<Door>().needItemToEnter)
        {
            PlayerController.canEnterDoor = false;
            PlayerController.canMove = false;
            nearDoor.GetComponent<Door>().EnterDoor();
        }
        else
        {
            if(isHoldingItem && holdingItem.name == nearDoor.GetComponent<Door>().itemToEnter)
            {
                PlayerController.canEnterDoor = false;
                PlayerController.canMove = false;
                nearDoor.GetComponent<Door>().EnterDoor();
            }
            else
            {
                nearDoor.GetComponent<Door>().dialogueTrigger.TriggerDialogue();
            }
        }
    }
}
