/*
 * Ends a cutscene: after two seconds the parent slides into view. A click, or an Escape press
 * followed by a release, advances to the next level; if the next level would be 50, it destroys
 * the UI root and shows victory instead.
 */
using UnityEngine;
using System.Collections;

public class CutsceneButtonBehaviour : MonoBehaviour {
	bool validator;
	
	// Use this for initialization
	void Start () 
	{
		validator = Input.GetKeyDown(KeyCode.Escape);
		StartCoroutine(ShowButton());
	}

	IEnumerator ShowButton()
	{
		yield return new WaitForSeconds(2.0F);
		TweenPosition.Begin(gameObject.transform.parent.gameObject, 0.5f, new Vector3(0,150,0));
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		// The flag latches once Escape goes down, so a release only counts after a press has been
		// seen here.
		validator = validator || Input.GetKeyDown(KeyCode.Escape);

		if (validator && Input.GetKeyUp(KeyCode.Escape))
		{
			int nextSingleLevel = (DaldeVel.Manager.DaldeVelLoadSaveManager.Singleton.GetCurrentLevel () + 1);

			if(nextSingleLevel == 50)
			{
				Destroy(NGUITools.FindInParents<UIRoot>(gameObject).gameObject);
				LevelManager.GetInstance().ShowVictory();
			}
			else
			{
				DaldeVel.Manager.DaldeVelLoadSaveManager.Singleton.SetCurrentLevel(nextSingleLevel);
				Application.LoadLevel("Game");
			}
		}
	}

	void OnClick ()
	{
		int nextSingleLevel = (DaldeVel.Manager.DaldeVelLoadSaveManager.Singleton.GetCurrentLevel () + 1);
		
		if(nextSingleLevel == 50)
		{
			Destroy(NGUITools.FindInParents<UIRoot>(gameObject).gameObject);
			LevelManager.GetInstance().ShowVictory();
		}
		else
		{
			DaldeVel.Manager.DaldeVelLoadSaveManager.Singleton.SetCurrentLevel(nextSingleLevel);
			Application.LoadLevel("Game");
		}
	}
}
