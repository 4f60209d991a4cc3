/*
 * Each frame, shows the sprite only when the player's tile color matches its parent tile's color;
 * if either tile is missing, the sprite is left as it is.
 */
using UnityEngine;

public class AlertViewLock : MonoBehaviour {
	void Update () 
	{
		var playerTile = LevelManager.GetInstance().PlayerTile;
		var targetTile = this.transform.parent.gameObject.GetComponent<TileObject>();
		
		if(playerTile!=null && targetTile!=null)
			gameObject.GetComponent<UISprite>().enabled = playerTile.tileColor == targetTile.tileColor;
		
	}
}
