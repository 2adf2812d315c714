using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public static PinchZoom instance;
    public Camera mCamera;
    public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

    private void Awake()
    {
        instance = this;
        // Start from the main camera's size so the first pinch continues from the current view.
        mCamera.orthographicSize = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {

        // ... change the orthographic size based on the change in distance between the touches.
        TouchZoom();
    }

    void TouchZoom()
    {

        // If there are two touches on the device...
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // ... change the orthographic size based on the change in distance between the touches.
            if (mCamera.orthographic)
            {
                // Example: fingers 20 px closer, speed 0.5, deltaTime 0.02 adds 0.2 to the size.
                mCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed * Time.deltaTime;

                // Make sure the orthographic size never drops below zero.
                mCamera.orthographicSize = Mathf.Max(mCamera.orthographicSize, 0.1f);
            }

        }
    }

}
