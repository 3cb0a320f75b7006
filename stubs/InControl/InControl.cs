// Stand-in for InControl (gamepad input): the pads the host attaches and the state of their
// controls. The host sets a control's value for the coming frame and calls InputManager.Update()
// once per frame before the frame's scripts run; Update makes the set values current and keeps the
// previous frame's state, from which WasPressed and WasReleased are read. No pad is attached by
// default.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    /// <summary>The attached pads.</summary>
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();

        /// <summary>The attached pads, in the order they were attached (a live view).</summary>
        public static ReadOnlyCollection<InputDevice> Devices => readOnlyDevices;

        /// <summary>Host: attaches a pad.</summary>
        public static void AttachDevice(InputDevice device)
        {
            if (device != null && !devices.Contains(device))
                devices.Add(device);
        }

        /// <summary>Host: detaches a pad.</summary>
        public static void DetachDevice(InputDevice device)
        {
            devices.Remove(device);
        }

        /// <summary>Host: detaches every pad.</summary>
        public static void Reset() => devices.Clear();

        /// <summary>Host: once per frame, before the frame's scripts run, makes every control's set value current.</summary>
        public static void Update()
        {
            foreach (var device in devices)
                device.Commit();
        }
    }

    /// <summary>One control with a single value: a button (0 or 1) or an axis (-1 to 1).</summary>
    public class OneAxisInputControl
    {
        float pending;
        float current;
        float previous;

        /// <summary>A value whose size is above this counts as pressed (0 for buttons: any press).</summary>
        public float StateThreshold { get; set; }

        public OneAxisInputControl(float stateThreshold = 0f)
        {
            StateThreshold = stateThreshold;
        }

        /// <summary>The value this frame.</summary>
        public float Value => current;

        /// <summary>The value last frame.</summary>
        public float LastValue => previous;

        public bool IsPressed => IsOn(current);

        /// <summary>Pressed this frame and not the frame before.</summary>
        public bool WasPressed => IsOn(current) && !IsOn(previous);

        /// <summary>Pressed the frame before and not this frame.</summary>
        public bool WasReleased => !IsOn(current) && IsOn(previous);

        bool IsOn(float value) => System.Math.Abs(value) > StateThreshold;

        /// <summary>Host: the value from the next InputManager.Update() on; it holds until set again.</summary>
        public void SetValue(float value)
        {
            pending = value;
        }

        /// <summary>Host: a button held (1) or let go (0) from the next InputManager.Update() on.</summary>
        public void SetPressed(bool pressed)
        {
            pending = pressed ? 1f : 0f;
        }

        internal void Commit()
        {
            previous = current;
            current = pending;
        }

        public static implicit operator float(OneAxisInputControl instance)
        {
            return instance == null ? 0f : instance.Value;
        }
    }

    /// <summary>A named control of a pad.</summary>
    public class InputControl : OneAxisInputControl
    {
        public string Handle { get; }

        public InputControl(string handle, float stateThreshold = 0f) : base(stateThreshold)
        {
            Handle = handle;
        }
    }

    /// <summary>A stick: two axis controls read together.</summary>
    public class TwoAxisInputControl
    {
        readonly OneAxisInputControl xAxis;
        readonly OneAxisInputControl yAxis;

        /// <summary>A stick pushed further than this counts as pressed.</summary>
        public float StateThreshold { get; set; } = 0.1f;

        public TwoAxisInputControl(OneAxisInputControl x, OneAxisInputControl y)
        {
            xAxis = x;
            yAxis = y;
        }

        public float X => xAxis.Value;
        public float Y => yAxis.Value;

        public bool IsPressed => System.Math.Sqrt(X * X + Y * Y) > StateThreshold;

        /// <summary>Host: sets both axes (the same controls as the pad's StickX and StickY) for the coming frame.</summary>
        public void Set(float x, float y)
        {
            xAxis.SetValue(x);
            yAxis.SetValue(y);
        }
    }

    /// <summary>A pad with the controls the game reads.</summary>
    public class InputDevice
    {
        const float AnalogThreshold = 0.5f;

        public string Name { get; }

        public InputControl Action1 { get; } = new InputControl("Action1");
        public InputControl Action2 { get; } = new InputControl("Action2");
        public InputControl Action3 { get; } = new InputControl("Action3");
        public InputControl LeftBumper { get; } = new InputControl("LeftBumper");
        public InputControl RightBumper { get; } = new InputControl("RightBumper");
        public InputControl LeftTrigger { get; } = new InputControl("LeftTrigger", AnalogThreshold);
        public InputControl RightTrigger { get; } = new InputControl("RightTrigger", AnalogThreshold);
        public InputControl LeftStickX { get; } = new InputControl("LeftStickX", AnalogThreshold);
        public InputControl LeftStickY { get; } = new InputControl("LeftStickY", AnalogThreshold);
        public InputControl RightStickX { get; } = new InputControl("RightStickX", AnalogThreshold);
        public InputControl RightStickY { get; } = new InputControl("RightStickY", AnalogThreshold);
        /// <summary>The Start/Menu button (host: set it like any button).</summary>
        public InputControl Command { get; } = new InputControl("Command");

        public TwoAxisInputControl LeftStick { get; }
        public TwoAxisInputControl RightStick { get; }

        public InputDevice(string name = "Stand-in pad")
        {
            Name = name;
            LeftStick = new TwoAxisInputControl(LeftStickX, LeftStickY);
            RightStick = new TwoAxisInputControl(RightStickX, RightStickY);
        }

        InputControl[] Buttons => new[] { Action1, Action2, Action3, LeftBumper, RightBumper, Command };

        InputControl[] All => new[] { Action1, Action2, Action3, LeftBumper, RightBumper, LeftTrigger, RightTrigger, LeftStickX, LeftStickY, RightStickX, RightStickY, Command };

        /// <summary>True while any button (actions, bumpers, Command) is held; sticks and triggers do not count.</summary>
        public bool AnyButtonIsPressed
        {
            get
            {
                foreach (var b in Buttons)
                    if (b.IsPressed) return true;
                return false;
            }
        }

        public bool CommandIsPressed => Command.IsPressed;
        public bool CommandWasPressed => Command.WasPressed;
        public bool CommandWasReleased => Command.WasReleased;

        internal void Commit()
        {
            foreach (var c in All)
                c.Commit();
        }
    }
}
