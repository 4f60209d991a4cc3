/*
 * Hides banner ads every frame while this component is enabled.
 */
using UnityEngine;

public class HideBanner : MonoBehaviour {
	void Update () {
		BHAds.Singleton.HideBannerAds ();
	}
	
}
