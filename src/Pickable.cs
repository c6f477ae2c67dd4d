/*
 * Moves an item between lying in the world and being held. SetUpPickupItem makes the body
 * kinematic, draws the item, outline and any flames on front layers, hides the outline and
 * disables the listed colliders. SetUpDropItem reparents the item under the WorldItems object,
 * clears the player's held item, makes it dynamic, throws it with the player's velocity and a
 * spin, and restores layers and colliders. Both depend on Initialize, which caches the components
 * once.
 */
using UnityEngine;

public class Pickable : MonoBehaviour
{
    private bool isInitialized;

    private Rigidbody2D itemRb;
    private SpriteRenderer itemSpriteRenderer;

    private SpriteRenderer outlineSpriteRenderer;
    private string itemSortingLayer;
    private string outlineSortingLayer;

    public bool canAttack;

    [Header("Drop Parameters")]
    [SerializeField] private Vector2 dropVelocityForce;
    [SerializeField] private float dropTorqueForce;

    [Header("Holding Offset")]
    public Vector3 itemHoldingOffset;
    public float itemHoldingAngle;

    public bool flipY;

    [SerializeField] private Collider2D[] colliders;

    private GameObject outline;
    private GameObject worldItems;

    public void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Guarded by isInitialized so it can run from Start or from SetUpPickupItem, whichever comes
    /// first, and cache only once; child 0 is taken as the outline.
    /// </summary>
    private void Initialize()
    {
        if (!isInitialized)
        {
            itemRb = GetComponent<Rigidbody2D>();
            itemSpriteRenderer = GetComponent<SpriteRenderer>();
            outline = transform.GetChild(0).gameObject;
            outlineSpriteRenderer = outline.GetComponent<SpriteRenderer>();
            // The layers the item is drawn on in the world, put back when it is dropped.
            itemSortingLayer = itemSpriteRenderer.sortingLayerName;
            outlineSortingLayer = outlineSpriteRenderer.sortingLayerName;

            worldItems = GameObject.FindGameObjectWithTag("WorldItems");

            isInitialized = true;
        }
    }

    public void SetUpPickupItem()
    {
        Initialize();

        itemRb.bodyType = RigidbodyType2D.Kinematic;
        itemSpriteRenderer.sortingLayerName = "ObjectInFront";
        itemSpriteRenderer.sortingOrder = -2;
        outlineSpriteRenderer.sortingLayerName = "OutlineInFront";

        outline.SetActive(false);
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        // Child 1, when named Flames, holds flame sprites that move to the front layer with the
        // item.
        if (transform.childCount > 1)
        {
            if (transform.GetChild(1).name == "Flames")
            {
                foreach (Transform flame in transform.GetChild(1))
                {
                    flame.GetComponent<SpriteRenderer>().sortingLayerName = "ObjectInFront";
                }
            }
        }
    }

    public void SetUpDropItem(Vector2 playerVelocity)
    {
        transform.parent = worldItems.transform;
        PlayerController.holdingItem = null;

        itemRb.bodyType = RigidbodyType2D.Dynamic;

        // Clears any leftover spin so the torque below sets the spin alone.
        itemRb.angularVelocity = 0f;

        // The sum of the player's speeds divided by 3: velocity (3, -1.5) gives (3 + 1.5) / 3 =
        // 1.5.
        float avgVelocity = (Mathf.Abs(playerVelocity.x) + Mathf.Abs(playerVelocity.y)) / 3; // Average velocity
        float torqueTotalForce = dropTorqueForce; // Total forfe of added torque

        // Pushes the torque further from zero in its own direction: with 1.5, dropTorqueForce 5
        // becomes 6.5 and -5 becomes -6.5.
        if (dropTorqueForce >= 0f)
        {
            torqueTotalForce = dropTorqueForce + avgVelocity;
        }
        else
        {
            torqueTotalForce = dropTorqueForce - avgVelocity;
        }

        if (PlayerController.isFlipped)
        {
            // Mirrors the spin when the player faces the other way.
            torqueTotalForce = -torqueTotalForce;
        }

        // Each axis of the player's velocity is scaled by its own factor.
        itemRb.linearVelocity = new Vector2(playerVelocity.x * dropVelocityForce.x,
                                            playerVelocity.y * dropVelocityForce.y);

        itemRb.AddTorque(torqueTotalForce, ForceMode2D.Impulse);

        itemSpriteRenderer.sortingOrder = 0;
        itemSpriteRenderer.sortingLayerName = itemSortingLayer;
        outlineSpriteRenderer.sortingLayerName = outlineSortingLayer;

        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }
}
