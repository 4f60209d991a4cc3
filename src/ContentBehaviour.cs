/*
 * Picks one of two layouts once, in Awake. If the current life count is below the maximum the
 * recharge covers, the promotional bar is shown and the bottom buttons sit lower at y -436.
 * Otherwise the bar is hidden and the buttons sit at y -180. The layout is not refreshed later.
 */
using DaldeVel.Manager;
using UnityEngine;

public class ContentBehaviour : MonoBehaviour
{
    GameObject promotionalBar;
    Transform bottomButtons;

    void Awake()
    {
        promotionalBar = transform.Find("Promotional Bar").gameObject;
        bottomButtons = transform.parent.Find("BottomButtons");

        // Example: 3 lives with a maximum of 5 picks the layout with the bar; 5 of 5 hides it.
        if (DaldeVelSagaManager.Singleton.UpdateLife() < DaldeVelSagaManager.Singleton.GetMaxLifeRecharge())
        {
			showTimeRemainOn();
		}
		else
		{
			showTimeRemainOff();
        }
    }

    void showTimeRemainOn() {
            bottomButtons.localPosition = new Vector3(-318, -436, 0);
			promotionalBar.transform.localPosition = new Vector3(0, -236, 0);
            promotionalBar.SetActive(true);
    }

    void showTimeRemainOff() {
            bottomButtons.localPosition = new Vector3(-318, -180, 0);
            promotionalBar.SetActive(false);
    }
}
