/*
 * Holds static settings shared across the add-in: extruder heat settings, print bed and fan
 * setpoints with their zone lists, and YZvector starting at zero; the empty constructor adds
 * nothing, since all state is static.
 */
using System.Collections.Generic;

namespace RS_3DP
{
    class GlobalData
    {

        public static Data3DPextruderHeat ExtruderHeatSettings = new Data3DPextruderHeat();
        public static List<Data3DPsetpoint> PrintBedZonesSetpointList = new List<Data3DPsetpoint>();
        public static Data3DPsetpoint PrintBedSetpoint = new Data3DPsetpoint();
        public static List<Data3DPsetpoint> FansSetpointList = new List<Data3DPsetpoint>();
        public static Data3DPsetpoint FansSetpoint = new Data3DPsetpoint();

        public static double YZvector = 0;
        public GlobalData()
        {

        }
    }
}
