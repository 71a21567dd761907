/*
 * Builds the desktop InControl profile that turns mouse buttons and keys into virtual controller
 * controls, so code reading a controller's Action3, bumpers, Start, Action2 and D-pad also
 * responds to keyboard and mouse. Horizontal mouse motion drives the right stick.
 */
using InControl;
using UnityEngine;


namespace Seltemex.JumpJetRex
{
    public class KeyboardAndMouseProfile : CustomInputDeviceProfile
    {
        public KeyboardAndMouseProfile()
        {
            Name = "Keyboard/Mouse";
            Meta = string.Empty; ;

            // The profile applies only on these three platforms.
            SupportedPlatforms = new[]
            {
                "Windows",
                "Mac",
                "Linux"
            };

            // Sensitivity 1 with dead zones of 0 and 1 leaves analog values unshaped: nothing near
            // zero is clipped and nothing is pushed to full before the top.
            Sensitivity = 1f;
            LowerDeadZone = 0f;
            UpperDeadZone = 1f;

            // Escape acts as Start and Backspace as Action2; mouse button 2 is mapped twice, so
            // one click presses both bumpers, and InputSource.WasFlipPressed accepts either
            // bumper.
            ButtonMappings = new[]
            {
                new InputControlMapping
                {
                    // Mouse button 1 stands in for Action3, the device button InputSource reads
                    // for dash.
                    Handle = "MouseDash",
                    Target = InputControlType.Action3,
                    Source = MouseButton1
                },
                new InputControlMapping
                {
                    Handle = "MouseFlip",
                    Target = InputControlType.LeftBumper,
                    Source = MouseButton2
                },

                new InputControlMapping
                {
                    Handle = "MouseFlip",
                    Target = InputControlType.RightBumper,
                    Source = MouseButton2
                },

                new InputControlMapping
                {
                    Handle = "Keyboard-Start",
                    Target = InputControlType.Start,
                    Source = KeyCodeButton( KeyCode.Escape ),
                },

                new InputControlMapping
                {
                    Handle = "Keyboard-Back",
                    Target = InputControlType.Action2,
                    Source = KeyCodeButton( KeyCode.Backspace ),
                }
            };

            // Mouse X is split in two: negative motion feeds RightStickLeft and positive motion
            // feeds RightStickRight, both raw and scaled by 0.1. Each D-pad direction takes a
            // letter key or an arrow key, and either one is enough.
            AnalogMappings = new[]
            {
                new InputControlMapping
				{
					// Invert turns leftward motion into a positive magnitude: a raw delta of -5
					// becomes 0.5 on RightStickLeft, while +5 becomes 0.5 on RightStickRight.
					Handle = "Look Left",
                    Target = InputControlType.RightStickLeft,
                    Source = MouseXAxis,
                    SourceRange = InputRange.ZeroToNegativeInfinity,
                    Raw = true,
                    Scale = 0.1f,
                    Invert=true
                },
                new InputControlMapping
				{
					Handle = "Look Right",
                    Target = InputControlType.RightStickRight,
                    Source = MouseXAxis,
                    SourceRange = InputRange.ZeroToPositiveInfinity,
                    Raw = true,
                    Scale = 0.1f
                },

                new InputControlMapping
                {
                    Handle = "DPadLeft",
                    Target = InputControlType.DPadLeft,
                    Source = KeyCodeButton( KeyCode.A, KeyCode.LeftArrow )
                },
                new InputControlMapping
                {
                    Handle = "DPadRight",
                    Target = InputControlType.DPadRight,
                    Source = KeyCodeButton( KeyCode.D, KeyCode.RightArrow )
                },
                new InputControlMapping
                {
                    Handle = "DPadUp",
                    Target = InputControlType.DPadUp,
                    Source = KeyCodeButton( KeyCode.W, KeyCode.UpArrow )
                },
                new InputControlMapping
                {
                    Handle = "DPadDown",
                    Target = InputControlType.DPadDown,
                    Source = KeyCodeButton( KeyCode.S, KeyCode.DownArrow )
                },
            };

        }
    }
}
