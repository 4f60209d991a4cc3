using UnityEngine;


public class LoginButtonBehaviour : MonoBehaviour 
{

	void OnClick () 
    {
	}
}
