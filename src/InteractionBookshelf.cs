/*
 * Runs the bookshelf screen. Book calls CheckBooks after each placement; once the loose-book
 * container is empty, it hides the unfinished shelf, completes Day1SortBooks and advances time.
 * While an interaction is active, E or Escape closes the screen and hands back the camera and
 * movement.
 */
using UnityEngine;

public class InteractionBookshelf : MonoBehaviour
{
    [SerializeField] private GameObject books;
    public static bool isBookshelfCompleted = false;

    [SerializeField] private GameObject bookshelfIncompleted;
    [SerializeField] private GameObject mainCamera;
    private CameraController cameraController;
    [SerializeField] private GameObject bookContainer;

    void Start()
    {
        cameraController = mainCamera.GetComponent<CameraController>();
    }

    public void CheckBooks()
    {
        // Placed books are reparented into their slots, so an empty container means every book is
        // placed.
        if (bookContainer.transform.childCount <= 0)
        {
            bookshelfIncompleted.SetActive(false);
            TaskManager.Instance.TaskCompleted(TaskType.Day1SortBooks, true);
            DayManager.Instance.ChangeTime(2);
        }
    }

    void Update()
    {
        if (Interactable.isInteracting)
        {
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Escape))
            {
                Interactable.isInteracting = false;
                cameraController.CameraExitInteractable(false, 1f);
                // Deactivating also stops this Update until the screen is opened again.
                gameObject.SetActive(false);
                PlayerController.canMove = true;
            }
        }
    }
}
