/*
 * On start, shifts the object's world position once by subtracting X and Y; z stays unchanged.
 */
using UnityEngine;

public class RepositionComponent : MonoBehaviour {

    public float X;
    public float Y;
    // Use this for initialization
    void Start ()
    {
        transform.position = transform.position - new Vector3(X, Y);
	}
}
