/*
 * Stores text and an offset, and in the editor draws a red cross gizmo where that offset places
 * the text, 0.5 wide and 0.3 tall.
 */
using UnityEngine;

public class TextAbove : MonoBehaviour
{
    public string objText;
    public Vector3 textOffset;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.DrawCube(transform.position + textOffset, new Vector3(0.5f, 0.025f, 0.025f));
        Gizmos.DrawCube(transform.position + textOffset, new Vector3(0.025f, 0.3f, 0.025f));
    }
}
