/*
 * Has no behavior: its Update is empty and it holds no state.
 */
using UnityEngine;

public class ShowAchievementsBehaviour : MonoBehaviour
{
	void Update () {
	}
}
