/*
 * Turns one InControl device plus keyboard and mouse into named game actions such as OK, back,
 * jump, dash, rocket, drop and flip, following InputManager.ActiveDevice when no device is set.
 * Most button checks return the device's answer when keyboard use is off or the device button
 * fired. Otherwise they test fixed keys or the two bindings per action in the saved key map. Most
 * Was properties report the frame a press began and read false after Reset on that frame; Is
 * properties and axes report held state and ignore Reset.
 */
using System;
using InControl;
using UnityEngine;
using Seltemex.JumpJetRex;


namespace Seltemex.Libs
{
    ///Implements a simple platform-aware input system.
    public class InputSource
    {
        /// <summary>
        /// When false, button checks skip the keyboard and the direction axes drop their key
        /// override; a few checks below test keys regardless.
        /// </summary>
        public bool useKeyboard = true;
        public InputDevice device;
        public bool isDisconnected = false;

        /// <summary>
        /// -1 matches no frame number, so nothing is consumed until Reset runs.
        /// </summary>
        int consumedFrame = -1;

        public InputSource(InputDevice device = null)
        {
            // Passing no device leaves the source following the active device.
            Device = device;
        }

        /// <summary>
        /// Read on every use, so a change to the saved key map applies at once.
        /// </summary>
        public KeyMaps KeyMap { get { return AppManager.SaveData.AppSettings.keyMap; } }


        public InputDevice Device
        {
            // A null device is resolved on each access, so this source follows whichever
            // controller is active at the time.
            get { return device == null ? InputManager.ActiveDevice : device; }
            set { device = value; }
        }

        public bool WasOkPressed
        {
            get
            {
                if (IsConsumed) return false;
                // Example: with useKeyboard true, Action1 not pressed and Return down, the device
                // branch is skipped and the key check returns true.
                if (!useKeyboard || Device.Action1.WasPressed)
                {
                    return Device.Action1.WasPressed;
                }


                // Slots 0 and 1 are the two bindings for an action.
                return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Jump, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Jump, 1));
            }
        }

        public bool WasBackPressed
        {
            get
            {
                if (IsConsumed) return false;
                if (!useKeyboard || Device.Action2.WasPressed)
                {
                    return Device.Action2.WasPressed;
                }

                return Input.GetKeyDown(KeyCode.Backspace);
            }
        }

        public bool WasLeaderboardPressed
        {
            // No useKeyboard check here, so Space counts even when keyboard use is off. Action4 is
            // also the rocket button.
            get { return !IsConsumed && (Device.Action4.WasPressed || Input.GetKeyDown(KeyCode.Space)); }
        }


        public bool WasRestartPressed
        {
            get
            {
                if (IsConsumed) return false;
                // View, Select and Back cover the names different controllers give this button;
                // only the first restart binding is checked.
                return Device.GetControl(InputControlType.View).WasPressed
                    || Device.GetControl(InputControlType.Select).WasPressed
                    || Device.GetControl(InputControlType.Back).WasPressed
                    || Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Restart, 0));
            }
        }

        public bool WasStartPressed
        {
            // Device only; the keyboard profile maps Escape to Start, so Escape reaches this check
            // that way.
            get { return !IsConsumed && (Device.GetControl(InputControlType.Start).WasPressed || Device.GetControl(InputControlType.Options).WasPressed || Device.GetControl(InputControlType.Menu).WasPressed); }
        }

        public bool WasResumeSavePressed
        {
            get
            {
                if (IsConsumed) return false;
                // Shares Action3 and the dash bindings with DashStart.
                return Device.Action3.WasPressed || Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Dash, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Dash, 1));
            }
        }

        public bool WasJumpPressed
        {
            get
            {
                if (IsConsumed) return false;
                if (!useKeyboard || Device.Action1.WasPressed)
                {
                    return Device.Action1.WasPressed;
                }

                // Mouse button 0 also jumps, alongside both jump bindings.
                return Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Jump, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Jump, 1));
            }
        }

        public bool IsJumpPressed
        {
            get
            {
                // Reports held state for as long as the button is down; Reset does not affect it.
                if (!useKeyboard || Device.Action1.IsPressed)
                {
                    return Device.Action1.IsPressed;
                }

                return Input.GetMouseButton(0) || Input.GetKey(KeyMap.Get(KeyMaps.Type.Jump, 0)) ||
                Input.GetKey(KeyMap.Get(KeyMaps.Type.Jump, 1));
            }
        }




        public bool WasRocketPressed
        {
            get
            {
                if (IsConsumed) return false;
                if (!useKeyboard || Device.Action4.WasPressed)
                {
                    return Device.Action4.WasPressed;
                }
                return Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Rocket, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Rocket, 1));
            }
        }

        public bool IsRocketPressed
        {
            get
            {
                if (!useKeyboard || Device.Action4.IsPressed)
                {
                    return Device.Action4.IsPressed;
                }
                return Input.GetKey(KeyMap.Get(KeyMaps.Type.Rocket, 0)) ||
                Input.GetKey(KeyMap.Get(KeyMaps.Type.Rocket, 1));
            }
        }

        public bool WasDropPressed
        {
            get
            {
                if (IsConsumed) return false;
                // Drop uses Action2, the same device button as back.
                if (!useKeyboard || Device.Action2.WasPressed)
                {
                    return Device.Action2.WasPressed;
                }

                return Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Drop, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Drop, 1));
            }
        }

        public bool WasFlipPressed
        {
            get
            {
                if (IsConsumed) return false;
                // Either bumper counts; the keyboard profile drives both from one mouse button.
                if (!useKeyboard || Device.LeftBumper.WasPressed || Device.RightBumper.WasPressed)
                {
                    return Device.LeftBumper.WasPressed || Device.RightBumper.WasPressed; ;
                }

                return Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Flip, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Flip, 1));
            }
        }

        public bool IsDropPressed
        {
            get
            {
                if (!useKeyboard || Device.Action2.IsPressed)
                {
                    // In the device branch, holding D-pad down also counts as holding drop.
                    return Device.Action2.IsPressed || Device.DPadDown.IsPressed;
                }

                return Input.GetKey(KeyMap.Get(KeyMaps.Type.Drop, 0)) ||
                Input.GetKey(KeyMap.Get(KeyMaps.Type.Drop, 1));
            }
        }

        public bool DashStart
        {
            get
            {
                if (IsConsumed) return false;
                // Press edge of dash, paired with IsDashPressed for the held state.
                if (!useKeyboard || Device.Action3.WasPressed)
                {
                    return Device.Action3.WasPressed;
                }

                return Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Dash, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Dash, 1));
            }
        }

        public bool IsDashPressed
        {
            get
            {
                if (!useKeyboard || Device.Action3.IsPressed)
                {
                    return Device.Action3.IsPressed;
                }

                return Input.GetKey(KeyMap.Get(KeyMaps.Type.Dash, 0)) ||
                Input.GetKey(KeyMap.Get(KeyMaps.Type.Dash, 1));
            }
        }

        public bool DirectionWasPressed
        {
            get
            {
                if (IsConsumed) return false;
                // These keys are tested whatever useKeyboard says; up and down use fixed keys,
                // while left and right use the key map.
                if (Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.MoveLeft, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.MoveLeft, 1)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.MoveRight, 0)) ||
                Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.MoveRight, 1)) ||
                Input.GetKeyDown(KeyCode.W) ||
                Input.GetKeyDown(KeyCode.UpArrow) ||
                Input.GetKeyDown(KeyCode.S) ||
                Input.GetKeyDown(KeyCode.DownArrow) ||
                Device.DPad.Down.WasPressed ||
                Device.DPad.Up.WasPressed ||
                Device.DPad.Left.WasPressed ||
                Device.DPad.Right.WasPressed
                )
                {
                    return true;
                }

                return false;
            }
        }

        public float DirectionX
        {
            get
            {
                // Keys replace the device value entirely: holding left with the stick at 0.5 gives
                // -1, and left wins when both keys are held.
                if (useKeyboard)
                {
                    //Keyboard override
                    if (Input.GetKey(KeyMap.Get(KeyMaps.Type.MoveLeft, 0)) ||

                        Input.GetKey(KeyMap.Get(KeyMaps.Type.MoveLeft, 1))
                       )
                    {
                        return -1;
                    }

                    if (Input.GetKey(KeyMap.Get(KeyMaps.Type.MoveRight, 0)) ||

                        Input.GetKey(KeyMap.Get(KeyMaps.Type.MoveRight, 1)))
                    {
                        return 1;
                    }
                }


                // With no key held, or with keyboard use off, the device's Direction X is returned
                // unchanged.
                return Device.Direction.X;
            }
        }

        public bool wasOpenPressed
        {
            get
            {
                if (IsConsumed) return false;
                if (useKeyboard)
                {
                    if (Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Open, 0)) || Input.GetKeyDown(KeyMap.Get(KeyMaps.Type.Open, 1)))
                        return true;
                }
                // The stick test is a threshold on held position, not a press edge: a Y of 0.9
                // returns true on every frame it is held, and 0.7 does not.
                return Device.Direction.Y > 0.8f;
            }
        }

        public float DirectionY
        {
            get
            {
                if (useKeyboard)
                {
                    //Keyboard override
                    if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                        return 1;

                    if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                        return -1;
                }

                return Device.Direction.Y;
            }
        }

        public float XAxis
        {
            // Left stick only, with no keyboard override.
            get { return Device.LeftStickX; }
        }

        public float YAxis
        {
            get { return Device.LeftStickY; }
        }

        public float XAxisRaw
        {
            get
            {
                // Device falls back to ActiveDevice, so this is null only when that is null.
                if (Device == null)
                {
                    return 0;
                }

                return Device.Direction.X;
            }
        }

        public float YAxisRaw
        {
            get
            {
                if (Device == null)
                {
                    return 0;
                }

                return Device.Direction.Y;
            }
        }

        public bool WasAnyKeyPressed
        {
            get
            {
                if (IsConsumed) return false;
                // Q and E use GetKey, so holding either reads true on every frame, unlike the
                // other edge checks.
                return Device.AnyButton.WasPressed || Input.anyKeyDown || Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.E);
            }
        }

        public bool WasAnyActionPressed
        {
            // Each of the four checks applies the consumption test itself.
            get { return WasDropPressed || WasJumpPressed || WasRocketPressed || DashStart; }
        }

        /// <summary>
        /// Consumes this frame's presses: every Was… check reads false until the next frame, so
        /// the press that closed a menu does not also act on what is shown next.
        /// </summary>
        internal void Reset()
        {
            consumedFrame = Time.frameCount;
        }

        bool IsConsumed
        {
            // Consumption ends by itself when the frame number moves on; nothing clears
            // consumedFrame.
            get { return consumedFrame == Time.frameCount; }
        }
    }


}
