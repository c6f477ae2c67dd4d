/*
 * Runs the medicine-sorting screen. Each Medicine bottle calls CheckMedicine when placed. Once
 * every child of bottles is placed, it completes Day2SortMedicine, shows the sorted sprite and
 * turns off the interaction. E or Escape closes the screen during an interaction.
 */
using UnityEngine;

public class InteractionSortMedicine : MonoBehaviour
{
    [SerializeField] private GameObject mainCamera;
    private CameraController cameraController;
    [SerializeField] private GameObject bottles;
    private int placedAmount;

    [SerializeField] private GameObject medicineInteraction;
    [SerializeField] private GameObject medicineObj;
    [SerializeField] private Sprite medicineSortedSprite;

    // Start is called before the first frame update
    void Start()
    {
        cameraController = mainCamera.GetComponent<CameraController>();
    }

    public void CheckMedicine()
    {
        // Recounted from zero on each call, so a bottle reporting more than once is still counted
        // once.
        placedAmount = 0;
        foreach (Transform bottle in bottles.transform)
            if (bottle.GetComponent<Medicine>().isPlaced)
                placedAmount++;

        if (placedAmount >= bottles.transform.childCount)
        {
            // Keeps the task completion and time change to one time, even if CheckMedicine runs
            // again after all bottles are placed.
            if (!TaskManager.Instance.IsTaskCompleted(TaskType.Day2SortMedicine))
            {
                TaskManager.Instance.TaskCompleted(TaskType.Day2SortMedicine, true);
                DayManager.Instance.ChangeTime(1);
            }
            medicineObj.GetComponent<SpriteRenderer>().sprite = medicineSortedSprite;
            medicineInteraction.SetActive(false);
        }
    }
    private void Update()
    {
        if (Interactable.isInteracting)
        {
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Escape))
            {
                Interactable.isInteracting = false;
                cameraController.CameraExitInteractable(false, 1f);
                gameObject.SetActive(false);
                PlayerController.canMove = true;
            }
        }
    }
}
