/*
 * Lose-screen panel shown while lives remain. Play never completes on its own, so the panel stays
 * up until OnRetryClick reloads the Game scene.
 */
using System.Collections;
using DaldeVel.Manager;
using UnityEngine;

public class LifesRemainBehaviour : IWinPanel
{
    public override string Title
    {
        get { return "endgame.loose.lifesremain.title".Localize(); }
    }

	public override IEnumerator Play()
	{
		while (true)
		{
			yield return null;
		}
    }

    public void OnRetryClick()
    {
        Application.LoadLevel("Game");
    }
}
