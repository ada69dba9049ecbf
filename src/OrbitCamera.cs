/*
 * Orbits the camera around an object tagged FocusPoint, which must exist when Awake runs. Update
 * reads input: the right mouse button sets the rotate flag, the scroll wheel changes distance
 * within 1 to 20, and the movement axes shift the focus object in its own space. LateUpdate then
 * lets the focus point trail that object, applies mouse rotation while the right button is held,
 * and places the camera distance units back along its view direction.
 */
using UnityEngine;
using GameKit.Dependencies.Utilities;


public class OrbitCamera : MonoBehaviour
{
    [SerializeField, Range(1f, 20f)]
    float distance = 5f;

    [SerializeField, Min(0f)]
    float focusRadius = 1f;

    [SerializeField, Range(1f, 360f)]
    float rotationSpeed = 90f;

    bool IsRightClick;
    [SerializeField, Range(-89f, 89f)]
    float minVerticalAngle = -30f, maxVerticalAngle = 60f;



    Vector2 orbitAngles = new Vector2(45f, 0);

    Transform focus;
    Vector3 focusPoint;
    void Awake()
    {
        focus = GameObject.FindWithTag("FocusPoint").transform;
        focusPoint = focus.position;
        transform.localRotation = Quaternion.Euler(orbitAngles);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(1)) {
            IsRightClick = true;
        }

        if (Input.GetMouseButtonUp(1)) {
            IsRightClick = false;
        }

        if (Input.mouseScrollDelta.magnitude != 0) {
            // Each scroll step of 1 changes distance by 0.1; scrolling up brings the camera
            // closer.
            distance -= Input.mouseScrollDelta.y * 0.1f;
            distance = Mathf.Clamp(distance, 1f, 20f);
        }

        if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
            MoveTargetRelative(new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")));
        }
    }//end Update

    void LateUpdate() {
        UpdateFocusPoint();

        if (IsRightClick) {
            ManualRotation();
            ConstrainAngles();
        }
        
        Quaternion lookRotation = Quaternion.Euler(orbitAngles);
        Vector3 lookDirection = lookRotation * Vector3.forward;
        // With orbit angles (45, 0) and distance 5, the camera sits 5 units back from the focus
        // point along a view pitched 45 degrees downward.
        Vector3 lookPosition = focusPoint - lookDirection * distance;

        transform.SetPositionAndRotation(lookPosition, lookRotation);


    }


    void UpdateFocusPoint() {
        Vector3 targetPoint = focus.position;
        if (focusRadius > 0f) {
            float distance = Vector3.Distance(targetPoint, focusPoint);
            // The point moves only when the target is beyond focusRadius, and stops exactly
            // focusRadius away: with radius 1 and distance 4, t is 0.25, a quarter of the way from
            // target to old point.
            if (distance > focusRadius) {
                focusPoint = Vector3.Lerp(
                targetPoint, focusPoint, focusRadius / distance
                );
            }
        } else {
            focusPoint = targetPoint;
        }
    }

    void ManualRotation() {
        Vector2 input = new Vector2(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"));

        const float e = 0.001f;
        // Angles change only when some axis exceeds 0.001 in size; Mouse Y is negated so moving
        // the mouse up lowers the pitch angle.
        if (input.x < -e || input.x > e || input.y < -e || input.y > e) {
            orbitAngles += rotationSpeed * Time.unscaledDeltaTime * input;
        }

        // Make player look at direction of focus
        focus.transform.SetRotation(false, Quaternion.Euler(0.0f, orbitAngles.y, 0.0f));
    }

    public void MoveTargetRelative(Vector3 TargetRelativePosition) {
        Vector3 movement = TargetRelativePosition * 0.05f;
        Debug.Log(string.Format("Passed into function: {0}", movement));


        focus.Translate(movement, Space.Self);

        MoveTarget(focus.position);    

    }

    public void MoveTarget(Vector3 targetPoint) {
        float t = 0f;
        // With t fixed at 0, Lerp returns targetPoint, so the focus point jumps straight to it.
        focusPoint = Vector3.Lerp(
            targetPoint, focusPoint, t
        );


    }

    // Clamp vertical angle and wrap horizontal angle
    void ConstrainAngles() {
        orbitAngles.x =
            Mathf.Clamp(orbitAngles.x, minVerticalAngle, maxVerticalAngle);

        if (orbitAngles.y < 0f) {
            orbitAngles.y += 360f;
        }
        else if (orbitAngles.y >= 360f) {
            orbitAngles.y -= 360f;
        }
    }
}
