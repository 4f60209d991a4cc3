/*
 * Holds the player's tile and a victory object. GetInstance searches the scene on every call, and
 * ShowVictory activates the victory object.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public TileObject PlayerTile;
    public GameObject Victory;

    public static LevelManager GetInstance()
    {
        return FindObjectOfType(typeof(LevelManager)) as LevelManager;
    }

    public void ShowVictory()
    {
        Victory.SetActive(true);
    }
}
