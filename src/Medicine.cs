/*
 * A draggable medicine bottle; unlike a book, its gravity and colliders stay on while held. Once
 * released over a trigger named for its type, it snaps onto that symbol, stops being pickable and
 * sets isPlaced. It then asks the InteractionSortMedicine two levels up to recount placed bottles.
 */
using UnityEngine;

public class Medicine : MonoBehaviour
{
    public enum bottleType
    {
        Bottle1,
        Bottle2,
        Bottle3,
        Bottle4,
        Bottle5,
        Bottle6
    }

    public bottleType bottle;

    [SerializeField] private GameObject medicineBottles;
    private int aboveBottleAmount;

    private Vector3 dragOffset;
    /// <summary>
    /// Starts false, so a bottle resting on its symbol is placed only after it has been clicked and
    /// released.
    /// </summary>
    private bool mouseUp;
    private bool pickable = true;
    private PolygonCollider2D medicinePolCol;
    private CapsuleCollider2D medicineCapCol;
    private SpriteRenderer medicineRender;
    private InteractionSortMedicine interactionSortMedicine;
    private float gravityScale;
    public bool isPlaced;
    void Start()
    {
        // The bottle must start two levels under the sorting screen, which is looked up once here.
        interactionSortMedicine = transform.parent.parent.GetComponent<InteractionSortMedicine>();
        medicineRender = GetComponent<SpriteRenderer>();
        medicinePolCol = GetComponent<PolygonCollider2D>();
        medicineCapCol = GetComponent<CapsuleCollider2D>();

    }

    private void OnMouseDown()
    {
        if (pickable)
        {
            dragOffset = transform.position - MousePosition();
        }
        mouseUp = false;
    }

    private void OnMouseDrag()
    {
        if (pickable)
            transform.position = MousePosition() + dragOffset;
    }

    private void OnMouseUp()
    {
        mouseUp = true;
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // Symbol names differ per type, so at most one branch can match a given collider.
        if (bottle == bottleType.Bottle1 && col.name == "MedicineSymbol1" && mouseUp)
            PlaceMedicine(col);
        if (bottle == bottleType.Bottle2 && col.name == "MedicineSymbol2" && mouseUp)
            PlaceMedicine(col);
        if (bottle == bottleType.Bottle3 && col.name == "MedicineSymbol3" && mouseUp)
            PlaceMedicine(col);
        if (bottle == bottleType.Bottle4 && col.name == "MedicineSymbol4" && mouseUp)
            PlaceMedicine(col);
        if (bottle == bottleType.Bottle5 && col.name == "MedicineSymbol5" && mouseUp)
            PlaceMedicine(col);
        if (bottle == bottleType.Bottle6 && col.name == "MedicineSymbol6" && mouseUp)
            PlaceMedicine(col);

    }

    /// <summary>
    /// The bottle is not reparented; completion is judged by isPlaced rather than by container
    /// size.
    /// </summary>
    private void PlaceMedicine(Collider2D placeCollider)
    {
        // With these colliders off, the bottle no longer gets mouse events or trigger contacts, so
        // placement is not repeated.
        medicinePolCol.enabled = false;
        medicineCapCol.enabled = false;
        transform.position = placeCollider.transform.position;
        transform.rotation = placeCollider.transform.rotation;
        pickable = false;
        // Must be set before CheckMedicine, which counts this flag.
        isPlaced = true;
        interactionSortMedicine.CheckMedicine();
    }

    public Vector3 MousePosition()
    {
        // The mouse's z of 0 maps to the camera's depth; zeroing z keeps the bottle on the z=0
        // plane.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0f;
        return mousePos;
    }
}
