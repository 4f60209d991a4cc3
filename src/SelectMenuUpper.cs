/*
 * On start, deactivates the Life child and all its descendants if such a child exists. It then
 * moves the object left in world space by positionLife, 0.35 units by default.
 */
using UnityEngine;

public class SelectMenuUpper : MonoBehaviour
{
	public float positionLife = 0.35f;

	void Start() {
		if (transform.Find("Life") != null) {
			transform.Find("Life").gameObject.SetActiveRecursively(false);
		}
		transform.position = transform.position - new Vector3(positionLife,0,0);
	}
	
	// Update is called once per frame
	void Update ()
    {
    }
}
