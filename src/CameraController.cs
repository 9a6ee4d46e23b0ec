/*
 * Orbits a pivot that follows a target, turning mouse movement into yaw and clamped pitch. Input
 * is read every frame in Update, while FixedUpdate moves the pivot, applies the rotation and eases
 * the inner camera toward the current state's local offset. Other code uses the static Instance to
 * switch between the default and aiming offsets, and to find where the camera's forward ray lands.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField] private Vector2 mouseSensetivity = Vector2.one;
    [SerializeField] private Vector3 targetOffset = Vector3.zero;
    [Space]
    [SerializeField] private Transform target;
    [SerializeField] private Transform center;
    [SerializeField] private Transform cameraInnerTransform;
    [Header("States")]
    [SerializeField] private float stateTransitionSpeed = 1f;
    [SerializeField] private Vector3 defaultState = Vector3.zero;
    [SerializeField] private Vector3 aimingState = Vector3.zero;

    public Quaternion TargetRotation { get; private set; }
    public Vector3 TargetRotationEuler { get; private set; }
    public Quaternion CurrentRotation { get; private set; }
    public Vector3 CurrentState { get; private set; }
    public static CameraController Instance { get; private set; }

    private void Awake()
    {
        // Each Awake overwrites Instance, so the most recent controller is the one other code
        // reaches.
        Instance = this;
        TargetRotationEuler = center.rotation.eulerAngles;
        // eulerAngles reads a pitch of -5 degrees as 355; the pitch clamp works in -180..180.
        if (TargetRotationEuler.x > 180)
        {
            TargetRotationEuler -= new Vector3(360, 0, 0);
        }
        SetDefaultState();

        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Update()
    {
        InputUpdate();
    }

    private void FixedUpdate()
    {
        PositionUpdate();
        RotationUpdate();
        PositionStateUpdate();
    }

    public void SetDefaultState()
    {
        CurrentState = defaultState;
    }

    public void SetAimingState()
    {
        CurrentState = aimingState;
    }

    /// <summary>
    /// Returns the first hit along the camera's forward ray, or the point defaultDistance ahead
    /// when nothing in layerMask is hit.
    /// </summary>
    public Vector3 RaycastFromCamera(float defaultDistance, int layerMask)
    {
        var distance = defaultDistance;
        if (Physics.Raycast(cameraInnerTransform.position, cameraInnerTransform.forward, out var hit, Mathf.Infinity, layerMask))
        {
            distance = hit.distance;
        }
        return cameraInnerTransform.position + cameraInnerTransform.forward * distance;
    }

    private void InputUpdate()
    {
        var mouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        mouseDelta *= mouseSensetivity;
        var targetEuler = TargetRotationEuler;
        targetEuler += new Vector3(-mouseDelta.y, mouseDelta.x, 0);
        // Pitch is kept between -60 and 80 degrees. Yaw is unbounded and simply accumulates.
        targetEuler.x = Mathf.Clamp(targetEuler.x, -60, 80);
        TargetRotationEuler = targetEuler;
        TargetRotation = Quaternion.Euler(TargetRotationEuler);
    }

    private void PositionUpdate()
    {
        center.position = target.position + targetOffset;
    }

    private void RotationUpdate()
    {
        CurrentRotation = TargetRotation;
        center.rotation = CurrentRotation;
    }

    private void PositionStateUpdate()
    {
        // Moves a fraction fixedDeltaTime*stateTransitionSpeed of the remaining gap each step, so
        // the offset approaches the state smoothly without ever overshooting.
        cameraInnerTransform.localPosition = Vector3.Lerp(cameraInnerTransform.localPosition, CurrentState, Time.fixedDeltaTime * stateTransitionSpeed);
    }
}
