/*
 * Fits this camera's viewport onto the screen area between two world-space markers as seen by a
 * source camera, which defaults to the main camera, and disables the camera while the top-left
 * marker is inactive.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            if(topLeft.gameObject.activeInHierarchy)
            {
                Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Converts the markers' pixel corners to 0–1 viewport units; e.g. tl.y 600 and
                // br.y 200 on an 800 pixel screen give height 0.5, so the orthographic size is
                // half of fullSize.
                Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
                float size = fullSize * rect.height;

                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != size) mCam.orthographicSize = size;

                mCam.enabled = true;
            }
            else
                mCam.enabled = false;
        }
    }
}
