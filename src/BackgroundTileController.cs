/*
 * Empty component; Awake does nothing, so attaching it has no effect.
 */
using UnityEngine;
using DaldeVel.Manager;

public class BackgroundTileController : MonoBehaviour
{
	void Awake ()
	{
	}
}
