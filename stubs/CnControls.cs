// Stand-in for the touch joystick package (namespace CnControls), which can't be had here: the two axes that
// HeliController reads, and a stick that the host drags as a finger would.
using System;

namespace CnControls
{
    public class VirtualAxis
    {
        public float Value;
    }

    public static class SimpleJoystick
    {
        public static readonly VirtualAxis VerticalAxis = new VirtualAxis(), HorizintalAxis = new VirtualAxis();

        // The stick follows the finger as far as its rim: each axis stays between -1 and 1.
        public static void Drag(float x, float y)
        {
            HorizintalAxis.Value = Math.Clamp(x, -1f, 1f);
            VerticalAxis.Value = Math.Clamp(y, -1f, 1f);
        }
    }
}
