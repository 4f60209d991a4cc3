/*
 * Pops up an achievement banner: fillAchievement sets the label to the localized ID and the sprite
 * to the raw ID, then starts Show, which slides the object in, holds it for five seconds, slides
 * it back and destroys it.
 */
using UnityEngine;
using System.Collections;

public class AchievementInterface : MonoBehaviour 
{
	public UILabel			AchievementTitle;
	public UISprite			AchievementSprite;
	
	private Vector3			initialPosition = new Vector3(1.015625F, 736.3654F, -723.1855F);
	private Vector3			endPosition = new Vector3(1.019596F, 314.1646F, -723.1855F);

	public void fillAchievement(string achievementID)
	{
		this.AchievementTitle.text = achievementID.Localize();
		this.AchievementSprite.spriteName = achievementID;

		// Starting at 0.8 lets the TweenScale in Show grow the banner to full size while it slides
		// in.
		this.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		StartCoroutine(this.Show());
	}

	public IEnumerator Show()
	{
		this.transform.localPosition = this.initialPosition;
		TweenPosition.Begin(this.gameObject, 1.0f, this.endPosition);
		TweenScale.Begin(this.gameObject, 2.5f, new Vector3(1f, 1f, 1f));
		yield return new WaitForSeconds(5.0f);
		TweenPosition.Begin(this.gameObject, 1.0f, this.initialPosition);
		yield return new WaitForSeconds(0.3f);
		Destroy(this.gameObject);
	}
}
