/*
 * Moves a paged grid by moveIndex pages when clicked. A click is accepted only if the target page
 * is within 0 to Count minus 1 and no move is running. It then marks the indexer busy, tweens go
 * left by one cell width per page over 0.8 s, and clears the busy flag after that time. In the
 * SelectWorld scene, Awake collects the world elements under go's first child into an array
 * ordered by their Index, so the target world's play button can be shown.
 */
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class gridMoveButton : MonoBehaviour 
{
    public int moveIndex;
    public DragPanedPagedIndexerBehaviour index;
    public GameObject go;

    public SelectWorldWorldElementBehaviour[] worlds;

    public void Awake()
    {
        if (Application.loadedLevelName.Equals("SelectWorld"))
        {
            worlds = new SelectWorldWorldElementBehaviour[go.transform.GetChild(0).childCount];
            for (int i = 0; i < go.transform.GetChild(0).childCount; i++)
            {
                // Each element is stored at its own Index, not at its child position, so the
                // Indexes must run from 0 to childCount minus 1 or this assignment goes out of
                // range.
                worlds[go.transform.GetChild(0).GetChild(i).GetComponent<SelectWorldWorldElementBehaviour>().Index] = go.transform.GetChild(0).GetChild(i).GetComponent<SelectWorldWorldElementBehaviour>();
            }
        }
    
    }
    void OnClick()
    {
   
    // Example: with Position 2, moveIndex 1 and Count 4, the grid moves to page 3; from Position 3
    // the same button is ignored.
    if(index.Position + moveIndex < index.Count && index.Position + moveIndex>=0 && !index.InAction){

                if (Application.loadedLevelName.Equals("SelectWorld"))
                {
                    worlds[index.Position + moveIndex].playButton.SendMessage("Show",SendMessageOptions.DontRequireReceiver);
                }
        		
    		index.InAction = true;
          	StartCoroutine(animation(moveIndex));
     		// Position updates at once while the tween is still running; InAction blocks further
     		// moves until the tween ends.
     		index.Position += moveIndex;
    	}

        
    }
    
	IEnumerator animation(int i)
    {
        //Position TweenControl

        Vector3 finalPagePosition = go.transform.localPosition - new Vector3(go.transform.Find("Grid").GetComponent<UIGrid>().cellWidth,0,0) *i;
        
        // The target is the current local position minus cellWidth times the step, so moveIndex 1
        // shifts left by one cell and -1 shifts right by one.
        TweenPosition.Begin(go, 0.8f, finalPagePosition);
        yield return new WaitForSeconds(0.8f);
        index.InAction = false;
    }
}
