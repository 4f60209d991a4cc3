/*
 * Each frame, shows the check sprite while the screen is fullscreen and check_nok otherwise, so
 * the icon follows any change to the mode.
 */
using UnityEngine;

public class fullscreenIconUpdate : MonoBehaviour {

    void Update() {
        if (Screen.fullScreen)
        {
            gameObject.GetComponent<UISprite>().spriteName = "Select World/Fullscreen/check";
        }
        else 
        {
            gameObject.GetComponent<UISprite>().spriteName = "Select World/Fullscreen/check_nok";
        
        }
    }
}
