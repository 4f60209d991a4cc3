using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it possible for you to make that camera render only part of the screen.
/// This is generally used for mini-maps, splitscreen, and other effects.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera -- the one whose viewport we'll be adjusting.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Normal size of the orthographic camera. Only applicable for 2D setups. Recommended setting is 1.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Falls back to the main camera when no source camera is assigned, so corner positions are
	/// projected through whatever camera is tagged main.
	/// </summary>
	void Start () { mCam = camera; if (sourceCamera == null) sourceCamera = Camera.main; }

	/// <summary>
	/// Update the rectangle on every LateUpdate.
	/// </summary>

	void LateUpdate ()
	{
		// Until both corners are assigned, the viewport and size are left untouched.
		if (topLeft != null && bottomRight != null)
		{
			// Convert the world coordinates to screen coordinates
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Calculate the rectangle of the screen that we want to fit into
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Orthographic size scales with the viewport height fraction. For example, fullSize 1
			// and a rect a quarter of the screen tall give size 0.25.
			float size = fullSize * rect.height;

			// If the camera's viewport rectangle doesn't match the required one, update it
			if (rect != mCam.rect) mCam.rect = rect;

			// Only 2D cameras will have their size updated.
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
