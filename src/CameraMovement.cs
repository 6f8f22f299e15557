/*
 * Orbits the camera around a target while the player drags horizontally, then eases it back to a
 * fixed local pose after release. StartRotation fires the Animator's Rotate trigger and stores a
 * callback; OnRotationComplete runs that callback and turns on touch rotation and interaction.
 * StopInteraction disables both, while SetInteraction toggles only drag input, so a camera already
 * returning keeps easing back.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(Animator))]
public class CameraMovement : KTMonoBehaviour
{
    [SerializeField] private Vector3 targetLocalPosition;
    [SerializeField] private Vector3 targetLocalAngles;
    [SerializeField] private float cameraRotateSpeed;
    [SerializeField] private Transform targetTransform;

    private Transform myTransform;

    private System.Action CompletionCallback;

    /// <summary>
    /// Gates all LateUpdate work, including the return motion; within this class only
    /// OnRotationComplete sets it to true.
    /// </summary>
    private bool canRotateWithTouch;
    private bool canInteract;
    private bool isDragging;
    private bool isMovingBack;

    private void Start()
    {
        myTransform = transform;
    }

    private void OnDestroy()
    {
        CompletionCallback = null;
    }

    private void LateUpdate()
    {
        if (canRotateWithTouch && !IsOverUI())
        {
            if (canInteract)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    isDragging = true;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    isDragging = false;
                    // Releasing the button starts the ease back, which keeps running even if
                    // canInteract is cleared afterwards.
                    isMovingBack = true;
                }

                if (isDragging)
                {
                    var yDeltaPosition = Input.GetAxis("Mouse X");
                    var rotateFactor = 0.3f;
                    // A touch overrides the mouse axis, and touch deltas are in pixels, hence the
                    // smaller factor: with cameraRotateSpeed 10, a 15-pixel swipe turns 15 × 10 ×
                    // 0.02 = 3 degrees around the target's up axis.
                    if (Input.touchCount > 0)
                    {
                        yDeltaPosition = Input.GetTouch(0).deltaPosition.x;
                        rotateFactor = 0.02f;
                    }

                    transform.RotateAround(targetTransform.position, targetTransform.up, yDeltaPosition * cameraRotateSpeed * rotateFactor);
                }
            }

            if (!isDragging && isMovingBack)
            {
                // Each frame closes a fraction of the remaining gap, so the approach slows near
                // the pose: at 60 fps and cameraRotateSpeed 10 that fraction is about 0.0167 × 10
                // × 0.175 ≈ 0.03.
                myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, targetLocalPosition, Time.deltaTime * cameraRotateSpeed * 0.175f);
                myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(targetLocalAngles), Time.deltaTime * cameraRotateSpeed * 0.175f);

                // Lerp never quite arrives, so within 0.2 units the position and angles snap
                // exactly and the return ends.
                if (Vector3.Distance(myTransform.localPosition, targetLocalPosition) < 0.2f)
                {
                    myTransform.localPosition = targetLocalPosition;
                    myTransform.localEulerAngles = targetLocalAngles;
                    isMovingBack = false;
                }
            }
        }
    }

    private bool IsOverUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

    private void OnRotationComplete()
    {
        CompletionCallback.Invoke();
        CompletionCallback = null; // clean it up at this point since it won't be used again in this scene

        canRotateWithTouch = true;
        canInteract = true;
    }

    public void StartRotation(System.Action CompletionCallback)
    {
        GetComponent<Animator>().SetTrigger("Rotate");
        this.CompletionCallback = CompletionCallback;
    }

    public void StopInteraction()
    {
        canRotateWithTouch = false;
        canInteract = false;
    }

    public void SetInteraction(bool canInteract)
    {
        this.canInteract = canInteract;
    }
}
