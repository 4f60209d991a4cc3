/*
 * Registers itself with DaldeVelPopupManager on Awake and starts active only while the manager's
 * Loading flag is set. SetText changes its label.
 */
using DaldeVel.Manager;
using UnityEngine;

public class LoadingViewControlBehaviour : MonoBehaviour
{
    public UILabel Label;

    void Awake()
    {
        DaldeVelPopupManager.Singleton.LoadingInstance = this;
        gameObject.active = DaldeVelPopupManager.Singleton.Loading;
    }

    public void SetText(string text)
    {
        Label.text = text;
    }
}
