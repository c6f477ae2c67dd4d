using UnityEngine;

/// <summary>
/// A flower pickup that either merges into a bouquet the player already holds or becomes the held
/// bouquet itself, and reports the count to the day-3 hellebore task.
/// </summary>
public class Flowers : MonoBehaviour
{
    private PlayerController playerController;
    private SpriteRenderer bouquetSpriteRenderer;
    private SpriteRenderer outlineSpriteRenderer;
    [SerializeField] private Sprite[] bouquetSprites;
    [SerializeField] private Sprite[] bouquetOutlineSprites;
    public int bouquetSize;
    bool isPlayerHoldingBouquet;

    void Start()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        bouquetSpriteRenderer = GetComponent<SpriteRenderer>();
        outlineSpriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    public void AddToBouquet(int flowerAmount)
    {
        bouquetSize += flowerAmount;
        ChangeBouquetSprite();
    }

    private void ChangeBouquetSprite()
    {
        //sets the appropriate sprite for the bouquet when flowers get added or removed
        if (bouquetSize < (bouquetSprites.Length + 1))
        {
            // Sprite index is size minus one, so a size of 1 shows the first sprite; a size of 0
            // or below would index out of range, and sizes above the array length keep the last
            // sprite set.
            bouquetSpriteRenderer.sprite = bouquetSprites[bouquetSize - 1];
            outlineSpriteRenderer.sprite = bouquetOutlineSprites[bouquetSize - 1];
        }
    }

    public void OnPickup()
    {
        //tries to add flowers into existing bouquet, if there is a bouquet in hand
        if (PlayerController.isHoldingItem)
        {
            if (PlayerController.holdingItem.GetComponent<Flowers>())
            {
                // This object is destroyed right after merging, so the task count below must be
                // read from the held bouquet, not from this one.
                isPlayerHoldingBouquet = true;
                PlayerController.holdingItem.GetComponent<Flowers>().AddToBouquet(bouquetSize);
                Destroy(gameObject);
            }
            else
            {
                isPlayerHoldingBouquet = false;
                // Any other held item is dropped first, so this bouquet becomes the held item.
                playerController.DropItem();
                ChangeBouquetSprite();
            }
        }
        else
        {
            isPlayerHoldingBouquet = false;
            ChangeBouquetSprite();
        }


        // Runs after the merge, so the amount reported is the total in hand: picking a 2 onto a
        // held 3 sets the task to 5.
        if (TaskManager.Instance.IsTaskAssigned(TaskType.Day3CollectHellebores) 
            && !TaskManager.Instance.IsTaskCompleted(TaskType.Day3CollectHellebores))
        {
            if (isPlayerHoldingBouquet)//if the player is holding a bouquet, than the bouquet wasn't destroyed and there are more hellebores to pick up
            {
                TaskManager.Instance.SetAmountAndCheck(TaskType.Day3CollectHellebores, PlayerController.holdingItem.GetComponent<Flowers>().bouquetSize);
            }
            else
            {
                TaskManager.Instance.SetAmountAndCheck(TaskType.Day3CollectHellebores, bouquetSize);
            }
        }
    }

    /// <summary>
    /// Dropping the bouquet resets the hellebore count to zero while the task is still open.
    /// </summary>
    public void OnDrop()
    {
        //this happens only when the player fails the request for day3.
        if (TaskManager.Instance.IsTaskAssigned(TaskType.Day3CollectHellebores) 
            && !TaskManager.Instance.IsTaskCompleted(TaskType.Day3CollectHellebores))
        {
            TaskManager.Instance.SetAmountAndCheck(TaskType.Day3CollectHellebores, 0);
        }
    }
}
