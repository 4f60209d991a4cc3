/*
 * Destroys the GameObject it sits on, and its children, as soon as Awake runs.
 */
using UnityEngine;

public class CheatsEditorBehaviour : MonoBehaviour {
	void Awake () {
		Destroy(gameObject);
	}
	
}
