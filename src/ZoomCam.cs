using UnityEngine;

/// <summary>
/// Pans with one finger and pinch zooms with two, keeping the camera within a range that widens as
/// it zooms in.
/// </summary>
public class ZoomCam : MonoBehaviour {
    public Camera cam;

    float distancePerFOV = 0;
    float basePositionX = 0;
    float basePositionY = 0;

    float moveSpeed = 0.5f;

    float vscrollDistance = 12;
    float hscrollDistance = 14;

    //The speed of the FOV change
    //This is for perspective mode
    public float perspectiveZoomSpeed = 0.5f;

    //This is for orthographic mode
    public float orthoZoomSpeed = 0.2f;

    //The default fov you want to RESET to
    float defaultFOV = 60.0f;

    //The min fov
    public float minFOV = 30.0f;

    //The max fov
    public float maxFOV = 75.0f;

    void Awake() {
        defaultFOV = cam.fieldOfView;
        // A test field of view above the default is needed so the divisor below is never zero.
        float fov = (defaultFOV < maxFOV ? maxFOV : defaultFOV + 1);

        var p1 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -cam.transform.position.z));
        cam.fieldOfView = fov;
        var p2 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -cam.transform.position.z));
        // World units the left screen edge moves per degree of field of view, measured at the
        // start position.
        distancePerFOV = ((p1.x - p2.x) / (fov - defaultFOV));
        cam.fieldOfView = defaultFOV;

        basePositionX = this.transform.position.x;
        basePositionY = this.transform.position.y;
    }

    private void Update() {
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;
                this.transform.Translate(-deltaPosition.x * moveSpeed * Time.deltaTime, -deltaPosition.y * moveSpeed * Time.deltaTime, 0);
            }
        }
        if (Input.touchCount == 2) {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when fingers move closer, which widens the view, that is, zooms out.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (Mathf.Abs(deltaMagnitudeDiff) > 0.2f) {
                if (cam.orthographic) {
                    // ... change the orthographic size based on the change in distance between the touches.
                    cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                    // Make sure the orthographic size never drops below zero.
                    cam.orthographicSize = Mathf.Max(cam.orthographicSize, 0.1f);
                }
                else {
                    // ... change the field of view based on the change in distance between the touches.
                    cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                    // Clamp the field of view to make sure it's between minFOV and maxFOV.
                    cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, minFOV, maxFOV);
                }
            }
        }
        
        // At maxFOV no pan is allowed; each degree zoomed in allows distancePerFOV more either
        // way. The same limit is used for y.
        float maxXMoveDistance = (maxFOV - cam.fieldOfView) * distancePerFOV;
        Vector3 newPosition = this.transform.position;
        newPosition.x = Mathf.Clamp(newPosition.x, basePositionX - maxXMoveDistance, basePositionX + maxXMoveDistance);
        newPosition.y = Mathf.Clamp(newPosition.y, basePositionY - maxXMoveDistance, basePositionY + maxXMoveDistance);
        this.transform.position = newPosition;
    }
}
