using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it use the specified manual viewport rectangle.
/// If no source camera is specified, the main camera is used.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1.0f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	/// <summary>
	/// LateUpdate reads the markers after this frame's Update moves.
	/// </summary>
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPos = sourceCamera.WorldToScreenPoint( topLeft.position );
			Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint( bottomRight.position );
			
			// Screen points start at the bottom-left, so the bottom marker gives the rect's y. For
			// example, on a 1000x500 screen with topLeft at (100,400) and bottomRight at
			// (600,100), the rect is (0.1, 0.2, 0.5, 0.6).
			Rect newRect = new Rect( topLeftPos.x / Screen.width, bottomRightPos.y / Screen.height, (bottomRightPos.x - topLeftPos.x) / Screen.width, (topLeftPos.y - bottomRightPos.y) / Screen.height );
			// Scaling by the rect height keeps world units the same size as on a full-screen
			// camera of size fullSize.
			float orthoSize = fullSize * newRect.height;

			if(newRect != mCam.rect)
				mCam.rect = newRect;
			
			if(mCam.orthographicSize != orthoSize)
				mCam.orthographicSize = orthoSize;
		}
	}
}
