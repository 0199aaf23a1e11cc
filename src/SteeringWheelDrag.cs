/*
 * Replaces absolute wheel steering with drag steering. A touch or mouse press inside the wheel
 * area grabs the wheel, which then turns by how far the pointer's angle has moved since the grab,
 * clamped to ±120 degrees. steeringWheelFingerId holds the grabbing finger, or -1 when nothing
 * holds the wheel; while it is -1 the angle eases back toward 0 each frame. The base Update calls
 * handleSteeringWheel and then normalizes currentAngle as usual.
 */
using UnityEngine;

public class SteeringWheelDrag : SteeringWheel
{
    /// <summary>
    /// Pointer angle when the current drag began; moves are measured against it.
    /// </summary>
    protected float prevAngle; 
    protected float dragStartAngle;
    /// <summary>
    /// Vector2.zero also marks that no drag is in progress, so the Moved branch skips a finger
    /// until a drag starts.
    /// </summary>
    protected Vector2 prevSteeringWheelTouchPosition = Vector2.zero;
    /// <summary>
    /// -1 means no drag; the mouse uses id 1.
    /// </summary>
    protected int steeringWheelFingerId = -1;
    protected float wheelBackFactor = 6f; //when not rotating, 
    private float maxTurnAngle = 120;

    protected override void handleSteeringWheel()
    {
        // Input is read first, so a release in this frame lets the wheel start returning at once.
        getCurrentInputAngleDrag();
        updateWheelPositionWhenUp();
    }

    /// <summary>
    /// Ends the drag but keeps the current angle; the return toward 0 comes from
    /// updateWheelPositionWhenUp.
    /// </summary>
    protected void handleTouchUp()
    {
        if (steeringWheelFingerId != -1)
        {
            steeringWheelFingerId = -1;
            prevSteeringWheelTouchPosition = Vector2.zero;
            dragStartAngle = currentAngle;
        }
    }
    protected void updateWheelPositionWhenUp()
    {
        if (steeringWheelFingerId == -1)
        {
            // Moves a share of the remaining angle each frame: with factor 6 and a 0.02 s frame
            // that share is 12%, so 100 degrees becomes 88.
            currentAngle = Mathf.Lerp(currentAngle, 0f, wheelBackFactor * Time.deltaTime);
        }
    }
    /// <summary>
    /// Takes an unflipped position and flips y itself. It records both the pointer angle and the
    /// wheel angle, so grabbing a turned wheel doesn't make it jump.
    /// </summary>
    protected void handleSteeringWheelDragStart(Vector2 posInverted, int tId)
    {
        prevSteeringWheelTouchPosition = posInverted;
        prevSteeringWheelTouchPosition.y = Screen.height - prevSteeringWheelTouchPosition.y;
        prevAngle = getAngleFromPositions(wheelLocation, prevSteeringWheelTouchPosition);
        if (prevAngle < -180)
        {
            prevAngle = 360 + prevAngle;
        }
        dragStartAngle = currentAngle;
        steeringWheelFingerId = tId;
    }

    /// <summary>
    /// The parameter is a copy, so flipping y here leaves the caller's field unchanged. Example: a
    /// drag that began at pointer angle 10 with the wheel at 30 gives 30 + 40 = 70 when the pointer
    /// reaches 50, and 130, clamped to 120, at 110.
    /// </summary>
    protected void handleTouchMoved(Vector2 posInverted)
    {
        posInverted.y = Screen.height - posInverted.y;
        float newAngle = getAngleFromPositions(wheelLocation, posInverted);
        if (newAngle < -180)
        {
            newAngle = 360 + newAngle;
        }
        float angleDiff = newAngle - prevAngle;
        currentAngle = dragStartAngle + angleDiff;
        if (currentAngle > maxTurnAngle)
        {
            currentAngle = maxTurnAngle;
        }
        else if (currentAngle < -maxTurnAngle)
        {
            currentAngle = -maxTurnAngle;
        }
    }

    protected void getCurrentInputAngleDrag()
    {
        if (gameManager.hasMultitouch())
        {
            // Each handled case breaks out of the loop, so at most one wheel event is handled per
            // frame. A new touch that begins on the wheel takes over the drag even if another
            // finger holds it.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Began)
                {
                    posInverted = Input.GetTouch(i).position;

                    if (isOnTheSteeringWheel(posInverted))
                    {
                        handleSteeringWheelDragStart(posInverted, Input.GetTouch(i).fingerId);
                        break;
                    }
                }
                else if (t.phase == TouchPhase.Moved)
                {
                    posInverted = Input.GetTouch(i).position;
                    if (prevSteeringWheelTouchPosition != Vector2.zero)
                    {
                        if (steeringWheelFingerId == Input.GetTouch(i).fingerId)
                        {
                            if (isOnTheSteeringWheel(posInverted))
                            {
                                handleTouchMoved(posInverted);
                                break;
                            }
                            else
                            {
                                handleTouchUp();
                                break;
                            }
                        }
                    }
                    // A finger that slides onto the wheel while no drag is active starts one.
                    if (steeringWheelFingerId == -1 && isOnTheSteeringWheel(posInverted))
                    {
                        handleSteeringWheelDragStart(posInverted, Input.GetTouch(i).fingerId);
                        break;
                    }
                }
                else if (t.phase == TouchPhase.Ended)
                {
                    if (steeringWheelFingerId != -1)
                    {

                        if (steeringWheelFingerId == Input.GetTouch(i).fingerId)
                        {
                            handleTouchUp();
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // GetMouseButtonDown is checked before GetMouseButton, so the press frame only starts
            // the drag and turning begins on the next frame.
            if (Input.GetMouseButtonDown(0))
            {
                posInverted = Input.mousePosition;
                if (isOnTheSteeringWheel(posInverted))
                {
                    handleSteeringWheelDragStart(posInverted,1);
                }
            }
            else if (Input.GetMouseButton(0))
            {
                posInverted = Input.mousePosition;
                if (isOnTheSteeringWheel(posInverted))
                {
                    // Moving onto the wheel with the button held starts a drag, as a finger does.
                    if (steeringWheelFingerId == -1)
                    {
                        handleSteeringWheelDragStart(posInverted,1);
                    }
                    handleTouchMoved(posInverted);
                }
                else
                {
                    // Dragging off the wheel area releases it, just as lifting the finger does.
                    if (steeringWheelFingerId != -1)
                    {
                        handleTouchUp();
                    }
                }
            }
            else if(Input.GetMouseButtonUp(0))
            {
                if (steeringWheelFingerId != -1)
                {
                    handleTouchUp();
                }
            }
        }      
    }
}
