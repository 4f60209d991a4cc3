/*
 * Update mirrors the drag flag onto this object's active state and, during a drag, mirrors the
 * right-position flag onto the holder.
 */
using UnityEngine;

public class BombHighlightManager : MonoBehaviour
{
    private bool _activeDrag;
	private bool _rightPosition;
	public GameObject rightPositionHolder;

    public void Update()
    {
        this.gameObject.SetActiveRecursively(this._activeDrag);
		if(this._activeDrag)
			rightPositionHolder.SetActiveRecursively (_rightPosition);
    }

    public void SetDragActive(bool active)
    {
        _activeDrag = active;
        // Inactive objects get no Update, so this reactivation is what lets a new drag show the
        // highlight again.
        if (active && !gameObject.active)
        {
            gameObject.SetActiveRecursively(true);
        }
    }
	
	public void SetRightPosition(bool active)
	{
		_rightPosition = active;
	}
	
}
