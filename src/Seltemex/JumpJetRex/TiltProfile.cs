/*
 * Mobile tilt profile for iPhone and Android with no buttons and one analog control, TiltX, fed
 * raw from the accelerometer's X axis through AccelerometerSource.
 */
using InControl;
using UnityEngine;


namespace Seltemex.JumpJetRex
{
    public class TiltProfile : UnityInputDeviceProfile
    {
        public TiltProfile()
        {
            Name = "Accelerometer";
            Meta = "Tilt controls for mobile";

            SupportedPlatforms = new[]
            {
                "iPhone",
                "Android"
            };

            ButtonMappings = new InputControlMapping[0];
            AnalogMappings = new InputControlMapping[]{
                  new InputControlMapping
                  {
                      // Scale 1 passes the accelerometer reading through unchanged, so 0.3 stays
                      // 0.3.
                      Handle = "Move X",
                      Target = InputControlType.TiltX,
                      Source = new AccelerometerSource(AccelerometerSource.Axis.X),
                      Raw =true,
                      Scale = 1,
                  }
              };
        }
    }
}
