/*
 * Component holding an index and a play button object, with no behaviour.
 */
using UnityEngine;

public class SelectWorldWorldElementBehaviour : MonoBehaviour
{
    public int Index;
    public GameObject playButton;
}
