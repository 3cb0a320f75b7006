/*
 * Samples keyboard and mouse through Unity's Input class and gamepads through InControl's
 * InputManager, then merges both into public fields that other code reads through the static
 * instance. Awake runs the first pass and Update repeats it every frame, so the fields always
 * describe the current frame. Each pass decides whether a connected pad exists, tracks which kind
 * of device was last used, sets the button label strings from that, and then combines axes and
 * buttons. Movement, look and buttons come only from the first device, while any device can switch
 * the input type to Gamepad.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using InControl;

public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If more than one PlayerInput exists, the one that wakes last overwrites it.
    /// </summary>
    public static PlayerInput instance;
    /// <summary>
    /// Assigned only while at least one device is connected. When the count drops to zero it keeps
    /// its earlier value, but it is then only read behind controllerConnected checks.
    /// </summary>
    public ReadOnlyCollection<InputDevice> inputDevices;
    
    [HideInInspector]
    public bool controllerConnected;
    public enum InputType
    { 
        Keyboard,
        Gamepad
    }

    [HideInInspector]
    public float inputH;
    [HideInInspector]
    public float inputV;
    [HideInInspector]
    public float mouseX;
    [HideInInspector]
    public float mouseY;
    [HideInInspector]
    public bool blockHold;
    [HideInInspector]
    public bool blockPressed;
    [HideInInspector]
    public bool blockReleased;
    [HideInInspector]
    public bool attackHold;
    [HideInInspector]
    public bool attackPressed;
    [HideInInspector]
    public bool attackReleased;
    [HideInInspector]
    public bool kickHold;
    [HideInInspector]
    public bool kickPressed;
    [HideInInspector]
    public bool kickReleased;
    [HideInInspector]
    public bool activateHold;
    [HideInInspector]
    public bool activatePressed;
    [HideInInspector]
    public bool activateReleased;
    [HideInInspector]
    public bool rollHold;
    [HideInInspector]
    public bool rollPressed;
    [HideInInspector]
    public bool rollReleased;
    [HideInInspector]
    public bool toggleTargetHold;
    [HideInInspector]
    public bool toggleTargetPressed;
    [HideInInspector]
    public bool toggleTargetReleased;
    [HideInInspector]
    public bool pauseHold;
    [HideInInspector]
    public bool pausePressed;
    [HideInInspector]
    public bool pauseReleased;

    [HideInInspector]
    public string kickInputString;
    [HideInInspector]
    public string rollInputString;
    [HideInInspector]
    public string activateInputString;
    [HideInInspector]
    public string pauseInputString;

    /// <summary>
    /// Starts at Keyboard, the first enum member, until a pass or Start changes it.
    /// </summary>
    [HideInInspector]
    public InputType latestInputType;

    /// <summary>
    /// Running a full pass here means the fields hold values before any Start method reads them.
    /// </summary>
    void Awake()
    {
        instance = this;
        controllerConnected = false;
        UpdateAttachedDevices();
    }

    // Use this for initialization
    void Start()
    {
        // The Awake pass leaves Keyboard in place if the pad was connected but untouched. This
        // makes the gamepad the starting choice whenever one is present at startup.
        if (controllerConnected)
        {
            latestInputType = InputType.Gamepad;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAttachedDevices();
    }
    
    /// <summary>
    /// Works in a fixed order: detect devices, decide the latest input type, set the label strings
    /// that depend on it, then read axes and buttons. Reading inputDevices[0] later in the method
    /// is only valid because controllerConnected was set from the device count first.
    /// </summary>
    void UpdateAttachedDevices()
    {
        controllerConnected = InputManager.Devices.Count > 0;
        if (controllerConnected)
        {
            inputDevices = InputManager.Devices;

        }

        if (!controllerConnected)
        {
            latestInputType = InputType.Keyboard;
        }
        else
        {
            // Check for gamepad inputs
            float checkDelta = 1;
            bool activeControllerInput = false;

            if (inputDevices != null && inputDevices.Count > 0)
            {
                for (int i = 0; i < inputDevices.Count; i++)
                {
                    // Every device is checked and the loop does not stop at the first match, so
                    // input on any pad marks Gamepad.
                    if (inputDevices[i].AnyButtonIsPressed ||
                        inputDevices[i].CommandIsPressed ||
                            inputDevices[i].LeftBumper.IsPressed ||
                            inputDevices[i].RightBumper.IsPressed ||
                            inputDevices[i].LeftTrigger.IsPressed ||
                            inputDevices[i].RightTrigger.IsPressed ||
                            inputDevices[i].LeftStick.IsPressed ||
                            inputDevices[i].RightStick.IsPressed ||
                            Mathf.Abs(inputDevices[i].LeftStick.X) >= checkDelta ||
                            Mathf.Abs(inputDevices[i].LeftStick.Y) >= checkDelta ||
                            Mathf.Abs(inputDevices[i].RightStickX) >= checkDelta ||
                            Mathf.Abs(inputDevices[i].RightStickY) >= checkDelta)
                    {
                        latestInputType = InputType.Gamepad;
                        activeControllerInput = true;
                    }
                }
            }
            // Keyboard and mouse are checked only when no pad was active this frame, so using both
            // in the same frame keeps Gamepad.
            if (!activeControllerInput)
            {
                if (Input.anyKeyDown || Mathf.Abs(Input.GetAxis("Mouse X")) >= checkDelta || Mathf.Abs(Input.GetAxis("Mouse Y")) >= checkDelta)
                {
                    latestInputType = InputType.Keyboard;
                }
            }
        }


        // With no pad connected, latestInputType was forced to Keyboard above, so these always
        // show the keyboard keys in that case.
        kickInputString = (latestInputType == InputType.Gamepad ? "X" : "F");
        rollInputString = (latestInputType == InputType.Gamepad ? "B" : "SPACE");
        activateInputString = (latestInputType == InputType.Gamepad ? "A" : "E");
        pauseInputString = (latestInputType == InputType.Gamepad ? "START" : "ESC");

        // Horizontal and Vertical are axes from Unity's input settings. The first pad's left stick
        // is added to them below.
        inputH = Input.GetAxis("Horizontal");
        inputV = Input.GetAxis("Vertical");
        if (controllerConnected)
        {
            // The stick is added on top of the keyboard axis, so both together can exceed 1, e.g.
            // 1 + 1 = 2.
            inputH += inputDevices[0].LeftStickX;
            inputV += inputDevices[0].LeftStickY;
        }

        // The mouse values here are per-frame movement deltas, not positions.
        mouseX = Input.GetAxis("Mouse X");
        mouseY = Input.GetAxis("Mouse Y");
        if (controllerConnected)
        {
            // The right stick is scaled so a full tilt gives a larger look delta. For example, a
            // stick X of 1 with no mouse movement gives mouseX = 3.5.
            mouseX += inputDevices[0].RightStickX * 3.5f;
            mouseY += inputDevices[0].RightStickY * 3.5f;
        }

        if (controllerConnected)
        {
            // Block comes from the right mouse button (index 1) or the left trigger. Pressed and
            // Released are true only on the frame the state changes, and the OR means either
            // source can trigger them.
            blockHold = Input.GetMouseButton(1) || inputDevices[0].LeftTrigger.IsPressed;
            blockPressed = Input.GetMouseButtonDown(1) || inputDevices[0].LeftTrigger.WasPressed;
            blockReleased = Input.GetMouseButtonUp(1) || inputDevices[0].LeftTrigger.WasReleased;
        }
        else
        {
            blockHold = Input.GetMouseButton(1);
            blockPressed = Input.GetMouseButtonDown(1);
            blockReleased = Input.GetMouseButtonUp(1);
        }

        if (controllerConnected)
        {
            // Attack comes from the left mouse button (index 0) or the right trigger.
            attackHold = Input.GetMouseButton(0) || inputDevices[0].RightTrigger.IsPressed;
            attackPressed = Input.GetMouseButtonDown(0) || inputDevices[0].RightTrigger.WasPressed;
            attackReleased = Input.GetMouseButtonUp(0) || inputDevices[0].RightTrigger.WasReleased;
        }
        else
        {
            attackHold = Input.GetMouseButton(0);
            attackPressed = Input.GetMouseButtonDown(0);
            attackReleased = Input.GetMouseButtonUp(0);
        }

        // These keys and pad buttons correspond to the label strings set above: F/X for kick,
        // Space/B for roll, E/A for activate, Escape/START for pause.
        KeyCode kickKey = KeyCode.F;
        if (controllerConnected)
        {
            kickHold = Input.GetKey(kickKey) || inputDevices[0].Action3.IsPressed;
            kickPressed = Input.GetKeyDown(kickKey) || inputDevices[0].Action3.WasPressed;
            kickReleased = Input.GetKeyUp(kickKey) || inputDevices[0].Action3.WasReleased;
        }
        else
        {
            kickHold = Input.GetKey(kickKey);
            kickPressed = Input.GetKeyDown(kickKey);
            kickReleased = Input.GetKeyUp(kickKey);
        }

        KeyCode rollKey = KeyCode.Space;
        if (controllerConnected)
        {
            rollHold = Input.GetKey(rollKey) || inputDevices[0].Action2.IsPressed;
            rollPressed = Input.GetKeyDown(rollKey) || inputDevices[0].Action2.WasPressed;
            rollReleased = Input.GetKeyUp(rollKey) || inputDevices[0].Action2.WasReleased;
        }
        else
        {
            rollHold = Input.GetKey(rollKey);
            rollPressed = Input.GetKeyDown(rollKey);
            rollReleased = Input.GetKeyUp(rollKey);
        }

        KeyCode toggleTargetKey = KeyCode.Q;
        if (controllerConnected)
        {
            // Either bumper counts, so releasing one bumper reports a release even if the other is
            // still held.
            toggleTargetHold = Input.GetKey(toggleTargetKey) || inputDevices[0].LeftBumper.IsPressed || inputDevices[0].RightBumper.IsPressed;
            toggleTargetPressed = Input.GetKeyDown(toggleTargetKey) || inputDevices[0].LeftBumper.WasPressed || inputDevices[0].RightBumper.WasPressed;
            toggleTargetReleased = Input.GetKeyUp(toggleTargetKey) || inputDevices[0].LeftBumper.WasReleased || inputDevices[0].RightBumper.WasReleased;
        }
        else
        {
            toggleTargetHold = Input.GetKey(toggleTargetKey);
            toggleTargetPressed = Input.GetKeyDown(toggleTargetKey);
            toggleTargetReleased = Input.GetKeyUp(toggleTargetKey);
        }

        KeyCode activateKey = KeyCode.E;
        if (controllerConnected)
        {
            activateHold = Input.GetKey(activateKey) || inputDevices[0].Action1.IsPressed;
            activatePressed = Input.GetKeyDown(activateKey) || inputDevices[0].Action1.WasPressed;
            activateReleased = Input.GetKeyUp(activateKey) || inputDevices[0].Action1.WasReleased;
        }
        else
        {
            activateHold = Input.GetKey(activateKey);
            activatePressed = Input.GetKeyDown(activateKey);
            activateReleased = Input.GetKeyUp(activateKey);
        }

        KeyCode pauseKey = KeyCode.Escape;
        if (controllerConnected)
        {
            // Pause is read from the pad's Command button, the same button that the device check
            // above treats as activity.
            pauseHold = Input.GetKey(pauseKey) || inputDevices[0].CommandIsPressed;
            pausePressed = Input.GetKeyDown(pauseKey) || inputDevices[0].CommandWasPressed;
            pauseReleased = Input.GetKeyUp(pauseKey) || inputDevices[0].CommandWasReleased;
        }
        else
        {
            pauseHold = Input.GetKey(pauseKey);
            pausePressed = Input.GetKeyDown(pauseKey);
            pauseReleased = Input.GetKeyUp(pauseKey);
        }
    }
}
