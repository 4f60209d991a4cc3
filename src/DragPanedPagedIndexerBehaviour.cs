using UnityEngine;

/// <summary>
/// The current page of a paged grid, its page count, and whether a page move is running.
/// </summary>
public class DragPanedPagedIndexerBehaviour : MonoBehaviour
{
    public int Position;
    public int Count;
    public bool InAction;
}
