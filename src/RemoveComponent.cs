using UnityEngine;

public class RemoveComponent : MonoBehaviour
{
    void Start()
    {
        gameObject.active = false;   
    }
    // Update is called once per frame
    void Update()
    {
    }
}
