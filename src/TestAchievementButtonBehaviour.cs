/*
 * On click, asks for publish permission. On success it queues a feed post for a fixed achievement
 * ID, and on failure a log message, both as saga manager callbacks.
 */
using DaldeVel.Manager;
using UnityEngine;
using System;

public class TestAchievementButtonBehaviour : MonoBehaviour
{
	void OnClick ()
	{
		DaldeVelSagaSocialFacade.GrantPublishPermission(
			()=>{
				DaldeVelSagaManager.Singleton.Callbacks.Add(delegate
				{	
					DaldeVelSagaSocialFacade.FeedAchievement("attract_300_coin");
				});
			}, 
			(String message)=>{
				DaldeVelSagaManager.Singleton.Callbacks.Add(delegate
				{
					Debug.Log("Facebook Grant Permissions Error: "+message);
				});
			}
		);
	}
}
