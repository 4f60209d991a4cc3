/*
 * Component that only stores a tile's colour as an integer.
 */
using UnityEngine;

public class TileObject : MonoBehaviour
{
    public int tileColor;
}
