/*
 * Provides on-screen driving controls drawn with IMGUI. Steering comes from whichever input the
 * game manager selects: a rotating wheel, the device accelerometer or two arrow buttons. There are
 * also brake and accelerator pedals and an optional shoot button. Start turns the screen-fraction
 * layout fields into pixel positions and rects, then reads sensitivity from the GameManagerScript
 * on the object named GameManager. Each Update turns touch or mouse input into a steering value in
 * [-1, 1] and a throttle of -1, 0 or 1, read through getWheelAngle and getPedalsThrottle. render
 * draws from the same rects and uses GUI.DrawTexture, so it only works inside OnGUI.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
    //wheel
    protected Vector2 wheelLocation;
    public Texture steeringWheelTexture;


    //pedals
    public Texture pedalFrontTxt;
    public Texture pedalBackTxt;
    public Texture handBreakTxt;
    public Texture leftTxt;
    public Texture rightTxt;
    protected float pedalsLocX = 0.7f; //center of both pedals
    protected float pedalsLocY = 0.77f; //top corner of pedal back, top corner of pedal front
    protected float wheelCenterY = 0.85f;
    protected float wheelCenterX = 0.2f;
    protected float widthPercentage = 0.3f; //width of wheel
    /// <summary>
    /// Side length in pixels of the square the wheel texture is drawn into, equal to
    /// widthPercentage times the screen width.
    /// </summary>
    protected float wheelSize;
    protected float wheelAngle;

    //a convert screen percentage to scale of texture
    protected float widthPedalFrontPerc = 0.15f;
    protected float widthPedalBackPerc = 0.15f;
    protected float widthHandBreakPerc = 0.15f;
    /// <summary>
    /// Factors that map each pedal texture to its on-screen width; the height uses the same factor,
    /// so the aspect ratio is kept.
    /// </summary>
    protected float pedalFScale;
    protected float pedalBScale;
    protected Vector2 pedalFSize;
    protected Vector2 pedalBSize;
    protected Vector2 handBreakSize;

    /// <summary>
    /// Top-left corners in GUI pixels, filled in Start; the hit tests read these directly, while
    /// render uses rects built from them in Start.
    /// </summary>
    protected Vector2 pedalFLoc;
    protected Vector2 pedalBLoc;
    protected Vector2 handBreakLoc;
    protected Vector2 arrowLeftLoc;
    protected Vector2 arrowRightLoc;
    protected Vector2 arrowSize;


    protected float steerLocX =0.2f; //steering methods on left
    /// <summary>
    /// Becomes a pixel y in Start; both arrow buttons use it as their top edge.
    /// </summary>
    protected float steerLocY = 0.76f;
    protected float handBreakLocX = 0.5f; //shooting methods on right bottom
    protected float handBreakLocY = 0.8f;
    /// <summary>
    /// Values are -1 for brake, 0 for none and 1 for accelerate.
    /// </summary>
    protected float currentThrottle = 0;//brake to accelerate
    /// <summary>
    /// Wheel rotation in degrees, used both for steering and for drawing; positive turns clockwise
    /// on screen.
    /// </summary>
    protected float currentAngle = 0;
    protected GameManagerScript gameManager;
    protected bool handBreakPressed;
    protected bool hasHandbreak = false;
    protected float arrowsMargin = 0.05f; //between two arrows
    protected float pedalsMargin = 0.15f; //margin between both pedals

    /// <summary>
    /// Defaults only; updateSensitivity overwrites both from the accelerometer sensitivity.
    /// </summary>
    protected float accelFactor = 6f;
    protected float accelTime = 20f;

    private Rect leftArrowRect;
    private Rect rightArrowRect;
    private Rect forwardArrowRect;
    private Rect backwardArrowRect;
    private Rect steeringWheelRect;
    /// <summary>
    /// Gap between the shoot button and the front pedal, a screen-height fraction until Start
    /// scales it to pixels.
    /// </summary>
    private float defMargin = 0.02f;
    private bool showShotButton;
    private bool shooting;
    private Rect shootingRect;
    /// <summary>
    /// Sensitivity of the active control method; it narrows the wheel's full-lock angle and sets
    /// the arrow easing rate.
    /// </summary>
    private float currentSensitivityValue;
    /// <summary>
    /// Arrow steering value kept between frames, so it can ease toward -1 or 1.
    /// </summary>
    private float currentArrowsSteer;

    // Use this for initialization
    void Start ()
    {   
        // On a 1000x600 screen the wheel is a 300 pixel square centred at (200, 510).
        wheelSize = widthPercentage * Screen.width;
        wheelLocation.x = wheelCenterX * Screen.width;
        wheelLocation.y = wheelCenterY * Screen.height;

        // Each pedal is scaled so its width is 15% of the screen width while keeping its texture's
        // aspect ratio; the pedal textures must be assigned before Start runs.
        float scaleF = widthPedalFrontPerc * Screen.width;
        pedalFScale = scaleF / pedalFrontTxt.width;

        float scaleB = widthPedalBackPerc * Screen.width;
        pedalBScale = scaleB / pedalBackTxt.width;

        pedalFSize.x = pedalFScale*pedalFrontTxt.width;
        pedalFSize.y = pedalFScale*pedalFrontTxt.height;

        pedalBSize.x = pedalBScale*pedalBackTxt.width;
        pedalBSize.y = pedalBScale*pedalBackTxt.height;


        // The back pedal's top-left sits at (0.7, 0.77) of the screen; on 1000x600 that is (700,
        // 462).
        pedalBLoc.x = pedalsLocX * Screen.width;
        pedalBLoc.y = pedalsLocY * Screen.height;
        
        // The front pedal starts pedalsMargin to the right, which equals the pedal width, so the
        // two pedals touch edge to edge; on a 1000-wide screen it spans x 850 to 1000. Its y
        // aligns the bottoms of both pedals when their heights differ.
        pedalFLoc.x = pedalBLoc.x + pedalsMargin * Screen.width;
        pedalFLoc.y = pedalBLoc.y + pedalBSize.y - pedalFSize.y;


        float scaleH = widthHandBreakPerc * Screen.width;
        float scaleHValue = scaleH / handBreakTxt.width;
        handBreakSize.x = scaleHValue * handBreakTxt.width;
        handBreakSize.y = scaleHValue * handBreakTxt.height;

        
        
        // This and the following in-place multiplications turn fractions into pixels, so Start
        // must not run twice on the same instance.
        arrowsMargin *= Screen.width;


        steerLocX *= Screen.width;
        steerLocY *= Screen.height;

        // The arrow buttons use the back pedal's size with width and height swapped.
        arrowSize.x = pedalBSize.y;
        arrowSize.y = pedalBSize.x;

        // The left arrow sits one margin from the left screen edge and the right arrow one margin
        // after it; on a 1000-wide screen with a 100 pixel arrow they start at x 50 and 200.
        arrowLeftLoc.x = arrowsMargin;
        arrowLeftLoc.y = steerLocY;
        arrowRightLoc.x = arrowLeftLoc.x + arrowsMargin +arrowSize.x;
        arrowRightLoc.y = steerLocY;
        // updateSensitivity at the end of Start needs this reference, so the lookup must stay
        // before that call; Find returns null when no object named GameManager exists.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
        leftArrowRect = new Rect(arrowLeftLoc.x,arrowLeftLoc.y,arrowSize.x,arrowSize.y);
        rightArrowRect = new Rect(arrowRightLoc.x, arrowRightLoc.y, arrowSize.x, arrowSize.y);
        forwardArrowRect = new Rect(pedalFLoc.x, pedalFLoc.y, pedalFSize.x, pedalFSize.y);
        backwardArrowRect = new Rect(pedalBLoc.x, pedalBLoc.y, pedalBSize.x, pedalBSize.y);

        defMargin *= Screen.height;
        // The shoot button shares the front pedal's x and sits above it, with a gap of 2% of the
        // screen height.
        handBreakLoc.x = pedalFLoc.x;
        handBreakLoc.y = pedalFLoc.y-handBreakSize.y-defMargin;

        shootingRect = new Rect(handBreakLoc.x,handBreakLoc.y,handBreakSize.x,handBreakSize.y);

        Vector2 wl = wheelLocation;
        // The rect is centred on wheelLocation, so rotating about that point spins the wheel in
        // place.
        steeringWheelRect = new Rect(wl.x - wheelSize / 2f, wl.y - wheelSize / 2f, wheelSize, wheelSize);
        updateSensitivity();
    }
    //for each button check if the player has pressed with multitouch or not
    //if the player has not pressed, take the screen center point (or another specified pivot point)
    //and calculate the angle
    protected virtual void handleSteeringWheel()
    {
        // Here the angle is absolute: it follows the pointer's direction from the wheel center and
        // returns to 0 as soon as nothing touches the wheel area.
        currentAngle = getCurrentInputAngle();  
    }

    /// <summary>
    /// Public so that changed settings can be applied later; for example, an accelerometer
    /// sensitivity of 0.5 gives accelFactor 2.5 and accelTime 10.
    /// </summary>
    public void updateSensitivity()
    {
        //sensitivity handling
        float sens = gameManager.getSensitivity(SteeringMethod.GSENSOR);
        accelFactor = 5f*sens;
        accelTime = sens * 20f;
        currentSensitivityValue = gameManager.getCurrentControlSensitivity();
    }
    //maxAngle is limit of +- steering wheel move
    // 90 - 45* factor sensitivity, so when sensitivity is 0, 90/90=1 , 90/45=2 , etc..
    // Update is called once per frame
    private void Update()
    {
        //rotation handling
        if (gameManager.getSteeringMethod() == SteeringMethod.STEERING_WHEEL)
        {
            handleSteeringWheel();  
            // Angles from getAngleFromPositions lie in (-270, 90]. Adding 360 below -180 maps them
            // into [-180, 180], so a touch below and right of the center reads as a large right
            // turn rather than a left one.
            if (currentAngle < -180)
            {
                currentAngle = 360 + currentAngle;
            }
            // For example, 45 degrees at sensitivity 0.5 gives 45 / 67.5 = 0.67, while 80 degrees
            // at sensitivity 1 gives 1.78 and is clamped to 1.
            steerValNormalized = currentAngle / (90 - 45*currentSensitivityValue);
            if (steerValNormalized > 1)
            {
                steerValNormalized = 1;
            }
            else if(steerValNormalized < -1)
            {
                steerValNormalized = -1;
            }
        }
        else if(gameManager.getSteeringMethod() == SteeringMethod.GSENSOR)
        {
            handleAccelerometerSteeringValue();
        }
        else if(gameManager.getSteeringMethod() == SteeringMethod.ARROWS)
        {
            //using arrows
            steerValNormalized = handleArrowsPressed();
        }
        //pedals handling
        currentThrottle = getThrottleVal(out handBreakPressed);
    }

    protected void handleAccelerometerSteeringValue()
    {
        Vector3 v = Input.acceleration;
        //it returns positive value when rotating left
        steerValNormalized = Mathf.Lerp(steerValNormalized, -v.y*accelFactor, accelTime*Time.deltaTime);
        if (steerValNormalized > 1)
        {
            steerValNormalized = 1;
        }
        if (steerValNormalized < -1)
        {
            steerValNormalized = -1;
        }
    }

    /// <summary>
    /// The first active touch, or the held left mouse button, that lies inside an arrow eases
    /// currentArrowsSteer toward -1 or 1. For example, at sensitivity 0.5 it goes 0, -0.5, -0.75.
    /// Touches outside both arrows are skipped.
    /// </summary>
    protected float handleArrowsPressed()
    {
        if (gameManager.hasMultitouch())
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                {
                    posInverted = Input.GetTouch(i).position;
                    // Touch and mouse positions have their origin at the bottom-left, while the
                    // layout uses GUI coordinates from the top-left, so y is flipped before the
                    // hit test.
                    posInverted.y = Screen.height - posInverted.y;
                    if (isPlacePressed(posInverted, arrowLeftLoc, arrowSize))
                    {
                        currentArrowsSteer = Mathf.Lerp(currentArrowsSteer,-1,currentSensitivityValue);
                        return currentArrowsSteer;
                    }
                    else if (isPlacePressed(posInverted, arrowRightLoc, arrowSize))
                    {
                        currentArrowsSteer = Mathf.Lerp(currentArrowsSteer, 1, currentSensitivityValue);
                        return currentArrowsSteer;
                    }
                }
            }
        }
        else
        {
            //mouse
            if (Input.GetMouseButton(0))
            {
                posInverted = Input.mousePosition;
                posInverted.y = Screen.height - posInverted.y;
                if (isPlacePressed(posInverted, arrowLeftLoc, arrowSize))
                {
                    currentArrowsSteer = Mathf.Lerp(currentArrowsSteer, -1, currentSensitivityValue);
                    return currentArrowsSteer;
                }
                else if (isPlacePressed(posInverted, arrowRightLoc, arrowSize))
                {
                    currentArrowsSteer = Mathf.Lerp(currentArrowsSteer, 1, currentSensitivityValue);
                    return currentArrowsSteer;
                }
            }
        }
        // With no arrow held the value drops straight to 0, so releasing an arrow centres the
        // steering without easing.
        currentArrowsSteer = 0;
        return 0;
    }

    /// <summary>
    /// Returns -1 for a touch on the back pedal, 1 for the front pedal and 0 otherwise. It sets
    /// shooting when a touch lands on the shown shoot button; shooting is cleared first on each
    /// call, so isShooting reflects only the current frame.
    /// </summary>
    protected float getThrottleVal(out bool handBreak)
    {
        float throttle = 0;
        shooting = false;

        handBreak = false;
        if (gameManager.hasMultitouch())
        {
            for(int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase != TouchPhase.Ended)
                {
                        posInverted = Input.GetTouch(i).position;
                        posInverted.y = Screen.height - posInverted.y;
                        // With several touches the brake wins: a back-pedal touch overwrites 1,
                        // and a front-pedal touch never overwrites -1, so pressing both pedals
                        // brakes whatever the touch order.
                        if (isOnTheBackPedal(posInverted))//brake
                        {
                            throttle = -1;
                        }
                        else if (isOnTheFrontPedal(posInverted)) //acceleration
                        {               
                            if (throttle != -1)
                            {
                                throttle = 1;
                            }
                        }
                        else if(isPlacePressed(posInverted,handBreakLoc,handBreakSize)&&showShotButton)
                        {
                            shooting = true;
                        }
                }
            }
            return throttle;
        }
        else
        {
            //mouse
            if (Input.GetMouseButton(0))
            {
                posInverted = Input.mousePosition;
                posInverted.y = Screen.height - posInverted.y;
                if (isOnTheBackPedal(posInverted))//brake
                {
                    return -1;
                }
                else if (isOnTheFrontPedal(posInverted)) //acceleration
                {
                    return 1;
                }
                // Only reached when the pointer is on neither pedal, since both pedal cases return
                // first.
                if (isPlacePressed(posInverted, handBreakLoc, handBreakSize) && showShotButton)
                {
                    shooting = true;
                }
            }
            
        }
        return 0;
    }

    protected bool isOnTheFrontPedal(Vector2 pos)
    {
        // Inclusive rectangle test in GUI coordinates, so a point exactly on an edge counts as
        // inside.
        if (pos.x >= pedalFLoc.x && pos.x <= pedalFLoc.x + pedalFSize.x && pos.y >= pedalFLoc.y && pos.y <= pedalFLoc.y + pedalFSize.y)
        {
            return true;
        }
        return false;
    }
    protected bool isOnTheBackPedal(Vector2 pos)
    {
        if (pos.x >= pedalBLoc.x && pos.x <= pedalBLoc.x + pedalBSize.x && pos.y >= pedalBLoc.y && pos.y <= pedalBLoc.y + pedalBSize.y)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Expects an unflipped position with the origin at the bottom-left, so it accepts the
    /// lower-left quarter of the screen, where the wheel is drawn; callers test before flipping y.
    /// </summary>
    protected bool isOnTheSteeringWheel(Vector2 pos)
    {
        if (pos.x <= Screen.width / 2f && pos.y <= Screen.height / 2f)
        {
            return true;

        }
        return false;
    }

    /// <summary>
    /// Returns the angle of the first active touch or held mouse button inside the wheel area, or 0
    /// when there is none, which snaps the wheel back to centre at once.
    /// </summary>
    protected float getCurrentInputAngle()
    {
        if (gameManager.hasMultitouch())
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase != TouchPhase.Ended)
                {
                    posInverted = Input.GetTouch(i).position;

                    if (isOnTheSteeringWheel(posInverted))
                    {
                        posInverted.y = Screen.height - posInverted.y;
                        return getAngleFromPositions(wheelLocation, posInverted);
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                posInverted = Input.mousePosition;
                if (isOnTheSteeringWheel(posInverted))
                {
                    posInverted.y = Screen.height - posInverted.y;
                    return getAngleFromPositions(wheelLocation, posInverted);
                }
            }
        }
        return 0;
    }
    protected float posy;
    /// <summary>
    /// Scratch position shared by the input methods here and in subclasses; each use writes it
    /// before reading it.
    /// </summary>
    protected Vector2 posInverted;
    protected float ang;
    protected float getAngleFromPositions(Vector2 centerPos, Vector2 p)
    {
        // Gives the pointer's direction around the center, with 0 straight up and positive
        // clockwise, both in GUI coordinates. A point right of the center gives atan2(0, negative)
        // = 180, minus 90 = 90; a point on the left gives -90, and one straight below gives -180.
        ang = Mathf.Atan2(-p.y+centerPos.y, -p.x+centerPos.x)*(180 / Mathf.PI);
        ang -= 90; 
        print("ANGLE: " + ang);
        return ang;
    }

    private void drawSteeringArrows()
    {

        // The arrows are drawn only when both textures are assigned; their hit areas work either
        // way.
        if (leftTxt != null && rightTxt != null)
        {
            GUI.DrawTexture(leftArrowRect, leftTxt, ScaleMode.ScaleToFit);
            GUI.DrawTexture(rightArrowRect, rightTxt, ScaleMode.ScaleToFit);
        }

    }

	public void render ()
    {
        // Only the active steering control is drawn, while both pedals are always drawn; the shoot
        // texture appears only after setGunSupported(true).
        if (gameManager.getSteeringMethod() == SteeringMethod.STEERING_WHEEL)
        {
            drawRotatedSteeringWheel(wheelLocation, currentAngle, steeringWheelTexture);
        }
        else if(gameManager.getSteeringMethod() == SteeringMethod.ARROWS)
        {
            drawSteeringArrows();
        }

        GUI.DrawTexture(backwardArrowRect, pedalBackTxt, ScaleMode.ScaleToFit);
        GUI.DrawTexture(forwardArrowRect, pedalFrontTxt, ScaleMode.ScaleToFit);
        if (showShotButton)
        {
            GUI.DrawTexture(shootingRect, handBreakTxt, ScaleMode.ScaleToFit);
        }

    }

    public float getPedalsThrottle()
    {
        return currentThrottle;
    }
    protected bool isPlacePressed(Vector2 pos , Vector2 placeStart , Vector2 placeSize)
    {
        if (pos.x >= placeStart.x && pos.x <= placeStart.x + placeSize.x && pos.y >= placeStart.y && pos.y <= placeStart.y + placeSize.y)
        {
            return true;
        }
        return false;

    }

    protected void drawRotatedSteeringWheel(Vector2 centerPoint, float angle, Texture texture)
    {
        // RotateAroundPivot changes GUI.matrix for all later drawing, so the matching negative
        // call undoes it; without that call the pedals would be drawn rotated as well.
        GUIUtility.RotateAroundPivot(angle, centerPoint);
        GUI.DrawTexture(steeringWheelRect, texture);
        GUIUtility.RotateAroundPivot(-angle, centerPoint);
    }
    /// <summary>
    /// Normalized steering in [-1, 1], negative for left, written by whichever steering method is
    /// active.
    /// </summary>
    protected float steerValNormalized = 0;

    public float getWheelAngle()
    {
        return steerValNormalized;

    }
    public bool isHandbreakPressed()
    {
        return handBreakPressed;
    }

    public void setGunSupported(bool flag)
    {
        // Turns on both the drawing of the shoot button and its hit test in getThrottleVal.
        showShotButton = flag;
    }

    public bool isShooting()
    {
        return shooting;
    }
}
