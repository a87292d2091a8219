/*
 * Moves the camera rig between preset anchor transforms by handing each one to FreeLookCam as its
 * target, and runs a touch camera mode with one-finger pan and two-finger pinch zoom. Start
 * calibrates distancePerFOV, which is how far the view edge shifts per degree of field of view.
 * Camera mode then limits panning to a square around the lookCamera anchor that is widest when
 * zoomed in and empty at maxFOV. prevMode records the last menu anchor, so turning camera mode off
 * can return there.
 */
using UnityStandardAssets.Cameras;
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public Camera cam;
	[SerializeField]
	private FreeLookCam freeLookCam;

	[SerializeField]
	private Transform lookMenuDown;
	[SerializeField]
	private Transform lookMenuUp;
	[SerializeField]
	private Transform lookCamera;
	[SerializeField]
	private Transform lookCreateCreature;
	[SerializeField]
	private Transform lookEnvLevelup;

	private float moveSpeed = 0.5f;

    public float perspectiveZoomSpeed = 0.5f;       // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.2f;             // The rate of change of the orthographic size in orthographic mode.
    public float minFOV = 30f;
    public float maxFOV = 75f;
    private float defaultFOV = 60f;
    /// <summary>
    /// World units the bottom-left view edge moves along x per degree of FOV, measured once in
    /// Start.
    /// </summary>
    private float distancePerFOV;

    /// <summary>
    /// Set to 1 by MoveUp, 2 by MoveDown and 3 by MoveCreationCreature.
    /// </summary>
    public int prevMode;
	public bool IsCameraMode = false;

	// Use this for initialization
	void Start () {
		if (cam == null)
		{
			cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}

		defaultFOV = cam.fieldOfView;

		// currentFOV -> maxFOV
		var AssumedFOV = defaultFOV < maxFOV ? maxFOV : defaultFOV + 1;
		// The depth is the camera's negated z, so the corner point is taken on the world plane z =
		// 0 for a camera looking along +z.
		var originPos = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -cam.transform.position.z));
		cam.fieldOfView = AssumedFOV;
		var assumePos = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -cam.transform.position.z));
		// For example, if the corner sits at x = -5 at FOV 60 and x = -7 at FOV 75, this gives 2 /
		// 15 units per degree.
		distancePerFOV = (originPos.x - assumePos.x) / (AssumedFOV - defaultFOV);
		cam.fieldOfView = defaultFOV;

		MoveDown();
	}

	/// <summary>
	/// An on tab raises the view and an off tab lowers it.
	/// </summary>
	public void OnManuTab(UIToggle tab)
	{
		if (tab.isOn)
			MoveUp ();
		else
			MoveDown ();
	}

	public void MoveUp()
	{
		if (lookMenuUp != null)
		{
			prevMode = 1;
			StartCoroutine(MoveTo (lookMenuUp));
			IsCameraMode = false;
		}
	}

	public void MoveCreationCreature()
	{
		if (lookCreateCreature != null)
		{
			prevMode = 3;
			StartCoroutine(MoveTo (lookCreateCreature));
			IsCameraMode = false;
		}
	}

	public void MoveDown()
	{
		if (lookMenuDown != null)
		{
			prevMode = 2;
			StartCoroutine(MoveTo (lookMenuDown));
			IsCameraMode = false;
		}
	}

	/// <summary>
	/// Turning on flies to lookCamera and starts the touch loop, unless that loop is already
	/// running. Turning off ends the loop on its next frame, resets the FOV and returns to the up
	/// or down anchor only when prevMode is 1 or 2.
	/// </summary>
	public void EnableCamera(bool value)
	{
		if (value)
		{
			if (!IsCameraMode && lookCamera != null)
			{
				StartCoroutine(MoveTo (lookCamera));
				StartCoroutine(RunCameraMode());
			}
		}
		else
		{
			IsCameraMode = false;
			cam.fieldOfView = defaultFOV;		// Restore camera FOV

			if (prevMode == 1)
				MoveUp();
			else if (prevMode == 2)
				MoveDown();
		}
	}

	IEnumerator RestoreFOV()
	{
		cam.fieldOfView = defaultFOV;
		while (cam.fieldOfView != defaultFOV)
		{
			float deltaMagnitudeDiff = cam.fieldOfView > defaultFOV ? -60 : 60;
			var fieldOfView = Mathf.Lerp(cam.fieldOfView, cam.fieldOfView + deltaMagnitudeDiff * perspectiveZoomSpeed, Time.deltaTime);
			if (Mathf.Abs(fieldOfView - defaultFOV) < 0.01)
				fieldOfView = defaultFOV;

			cam.fieldOfView = fieldOfView;
			yield return null;
		}
	}

	/// <summary>
	/// If FreeLookCam is already enabled, a move is in progress, so only its target changes and the
	/// running loop follows the new anchor. Otherwise the loop waits frame by frame until the rig
	/// is within about 0.03 units of the target. It then snaps the rig to the target, clears the
	/// target and disables FreeLookCam.
	/// </summary>
	IEnumerator MoveTo(Transform target)
	{
		freeLookCam.SetTarget(target);
		if (!freeLookCam.enabled)
		{
			freeLookCam.enabled = true;

			while (freeLookCam.Target != null)
			{
				if (Vector3.SqrMagnitude(freeLookCam.Target.position - transform.position) > 0.001)
				{
					yield return null;
				}
				else
				{
					transform.position = freeLookCam.Target.position;
					freeLookCam.SetTarget(null);
				}
			}
			freeLookCam.enabled = false;
		}
	}

	IEnumerator RunCameraMode()
	{
		if (!IsCameraMode)
		{
			// The pan limits are centred on where the anchor is when the mode starts.
			float basePositionX = lookCamera.position.x;
			float basePositionY = lookCamera.position.y;

			IsCameraMode = true;
			while (IsCameraMode)
			{
				if (Input.touchCount == 1)
				{
					// The rig moves opposite to the swipe, so the scene appears to follow the
					// finger.
					if (Input.GetTouch(0).phase == TouchPhase.Moved) {
						// Get movement of the finger since last frame
						Vector2 deltaSwipe = Input.GetTouch(0).deltaPosition;
						// One-finger touch: pan
						transform.Translate (-deltaSwipe.x * moveSpeed * Time.deltaTime, -deltaSwipe.y * moveSpeed * Time.deltaTime, 0.0f);
					}
				}

				// If there are two touches on the device...
				if (Input.touchCount == 2)
				{
					Touch touchZero = Input.GetTouch(0);
					Touch touchOne = Input.GetTouch(1);

					Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
					Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

					float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
					float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

					// Positive when the fingers move closer together, which raises the FOV and
					// zooms out.
					float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

					// ... change the orthographic size based on the change in distance between the touches.
					if (Mathf.Abs(deltaMagnitudeDiff) > 0.2f)
					{
						// Changes under 0.2 pixels are ignored as jitter.
						if (cam.orthographic)
						{
	                        cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

	                        cam.orthographicSize = Mathf.Max(cam.orthographicSize, 0.1f);
						}
						// Otherwise change the field of view based on the change in distance between the touches.
						else
						{
							cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
							cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, minFOV, maxFOV);
						}
					}
				}

				// With maxFOV 75, FOV 45 and 0.1 units per degree, the rig may stray 3 units from
				// the base. At FOV 75 it is pinned to the base.
				float maxDistance = (maxFOV - cam.fieldOfView) * distancePerFOV;
				Vector3 tmpPos = transform.position;
				tmpPos.x = Mathf.Clamp(tmpPos.x, basePositionX - maxDistance, basePositionX + maxDistance);
				tmpPos.y = Mathf.Clamp(tmpPos.y, basePositionY - maxDistance, basePositionY + maxDistance);
				transform.position = tmpPos;

				yield return null;
			}
		}
	}
}
