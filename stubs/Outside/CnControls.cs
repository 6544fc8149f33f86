// Stands in for the CnControls virtual joystick asset (namespace CnControls): no stick is drawn;
// the host sets the value an on-screen stick would report for each axis.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        /// <summary>
        /// The value each axis reports, set by the host; an axis not here reports 0.
        /// </summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            Axes.TryGetValue(axisName, out value);
            return value;
        }
    }
}
