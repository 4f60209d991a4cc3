/*
 * On click, closes the application through Application.Quit, which has no effect inside the
 * editor.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public BackDeviceButtonBehaviour bdbb;

    void OnClick()
    {
        //quit application build
        Application.Quit();
    }
}
