/*
 * A draggable book for the bookshelf puzzle. While held, its collider and gravity are off and it
 * follows the cursor; on release both come back. Once released over an empty trigger named for its
 * type, it snaps into that slot as a kinematic child. It then plays a sound and asks the
 * InteractionBookshelf two levels up to check whether the shelf is done.
 */
using UnityEngine;

public class Book : MonoBehaviour
{
    public enum bookType
    {
        Books1,
        Books2,
        Books3,
        Books4,
        Books5
    }

    public bookType book;

    private Vector3 dragOffset;
    private bool mouseUp;
    /// <summary>
    /// Cleared once the book is slotted, so later clicks no longer move it.
    /// </summary>
    private bool pickable = true;

    private Rigidbody2D bookRb;
    public BoxCollider2D bookCol;
    private InteractionBookshelf interactionBookshelf;
    /// <summary>
    /// The Rigidbody2D's own scale, saved in Start so OnMouseUp can restore it after a drag sets it
    /// to 0.
    /// </summary>
    private float gravityScale;
    void Start()
    {
        bookRb = GetComponent<Rigidbody2D>();
        gravityScale = bookRb.gravityScale;
        // Looked up once, so the book must start nested under its container, which sits under the
        // bookshelf; the cached reference survives the later reparenting.
        interactionBookshelf = transform.parent.parent.GetComponent<InteractionBookshelf>();
    }

    private void OnMouseDown()
    {
        if (pickable)
        {
            // Keeps the grab point under the cursor: a book at (2,1) grabbed with the mouse at
            // (1.5,1) gets offset (0.5,0), and a drag to (3,2) puts it at (3.5,2).
            dragOffset = transform.position - MousePosition();
            bookCol.enabled = false;
            bookRb.gravityScale = 0;
        }
        // Kept false for the whole drag, so slots the book passes over do not take it until the
        // button is released.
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
        if (pickable)
        {
            bookCol.enabled = true;
            bookRb.gravityScale = gravityScale;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // Stay fires on every physics step while overlapping, so a book dropped on its slot is
        // placed on the next step; the childCount check stops a second book entering a filled
        // slot.
        if (book == bookType.Books1 && col.gameObject.name == "Books1Place" && col.gameObject.transform.childCount == 0 && mouseUp)
            PlaceBook(col);
        if (book == bookType.Books2 && col.gameObject.name == "Books2Place" && col.gameObject.transform.childCount == 0 && mouseUp)
            PlaceBook(col);
        if (book == bookType.Books3 && col.gameObject.name == "Books3Place" && col.gameObject.transform.childCount == 0 && mouseUp)
            PlaceBook(col);
        if (book == bookType.Books4 && col.gameObject.name == "Books4Place" && col.gameObject.transform.childCount == 0 && mouseUp)
            PlaceBook(col);
        if (book == bookType.Books5 && col.gameObject.name == "Books5Place" && col.gameObject.transform.childCount == 0 && mouseUp)
            PlaceBook(col);


    }

    private void PlaceBook(Collider2D placeCollider)
    {
        // Kinematic stops gravity once it is parented to the slot; the fall speed it gained is
        // dropped too, as a Kinematic body still moves by its velocity.
        bookRb.bodyType = RigidbodyType2D.Kinematic;
        bookRb.linearVelocity = Vector2.zero;
        bookCol.enabled = false;
        transform.position = placeCollider.transform.position;
        transform.rotation = placeCollider.transform.rotation;
        // Reparenting takes the book out of its container, which is what CheckBooks counts, so
        // this must come before the call below.
        transform.parent = placeCollider.transform;
        pickable = false;
        GetComponent<SpriteRenderer>().sortingOrder = 12;
        AudioManager.Instance.PlaySound(AudioManager.Instance.placingBook, 8, 0.1f, 1f);
        interactionBookshelf.CheckBooks();
    }

    public Vector3 MousePosition()
    {
        // With the mouse's z of 0, the world point lands at the camera's depth; zeroing z keeps
        // the dragged object on the z=0 plane.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0f;
        return mousePos;
    }
}
