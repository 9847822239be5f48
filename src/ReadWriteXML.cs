/*
 * Saves the plug-in's 3D-printing settings as flat XML and loads them back. Each value is a
 * Setting element with a Name attribute and a Value child, all under one Settings root.
 * WriteProcessDataXML builds that root from the process, axis, path-tuning, calibration and
 * heat/fan state held in static classes, and can save it through a save dialog. WriteXML adds
 * display and trace options to the same element and stores it as 3DP.xml under
 * LocalApplicationData\ABB\RobotStudio. ReadXML and ReadProcessDataXML each return one value by
 * its Name, and Load3DPsettingsFromXML calls ReadProcessDataXML repeatedly to push a chosen file,
 * or 3DP.xml at start-up, back into the shared state. Writers and loader must therefore agree on
 * every Name string, and numbers pass through text conversions that depend on the current culture
 * in both directions.
 */
using ABB.Robotics.RobotStudio;
using System;
using System.Linq;
using System.Windows.Forms;

namespace RS_3DP
{
    /// <summary>
    /// Static helpers only; all state read or written lives in other classes such as
    /// ProcessSettings, ExternalAxisTools, Main3DP, ProcessTrace, CalibrationTools and GlobalData,
    /// so calling order relative to UI edits decides which values end up on disk.
    /// </summary>
    internal class ReadWriteXML
    {
        /// <summary>
        /// Writes the start-up settings file: it takes the element built by WriteProcessDataXML,
        /// appends trace and display settings, and saves the whole tree as 3DP.xml, which
        /// Load3DPsettingsFromXML(true) reads back on start. Out-of-range values are corrected in
        /// the shared fields before they are written, so calling this also changes live state.
        /// </summary>
        public static void WriteXML()
        {
            try
            {
                // When the setting buttons are disabled nothing is built or saved, and the
                // existing 3DP.xml on disk stays as it was.
                if (RS_3DP.EnableSettingButtons)
                {
                    // Passing false skips the save dialog, so the "NA" file name is only handed to
                    // a dialog that never opens; the returned element already holds all process
                    // settings, and the lines below append to it.
                    var xDoc = WriteProcessDataXML("NA", false);

                    // Each block below builds the same shape, <Setting
                    // Name="..."><Value>text</Value></Setting>; the readers match on the first
                    // attribute and take the element's text, so the attribute must stay first and
                    // the name must stay unique, because a later duplicate would win on read.
                    var a1 = new System.Xml.Linq.XAttribute("Name", "ColorTubeTrace");
                    // Colours are stored as the signed 32-bit ARGB integer in text, for example
                    // opaque red becomes "-65536"; Color.FromArgb on that integer restores the
                    // same colour.
                    var b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.ColorTube.ToArgb()));
                    var c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "ColorTube2");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.ColorTube2.ToArgb()));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeOnlyAtGunOn");
                    // Booleans are written by Convert.ToString as "True" or "False", which
                    // Convert.ToBoolean parses back without regard to case.
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.TubeOnlyAtGunOn));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeAutoDia");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.AutoDia));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // A non-positive tube diameter is replaced in ProcessTrace itself before
                    // writing, so a value of 0 becomes 0.002 both in the file and in the running
                    // session.
                    if (ProcessTrace.TubeDia <= 0)
                        ProcessTrace.TubeDia = 0.002;
                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeDia");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.TubeDia));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeRemoveGeo");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.RemoveGeometry));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeTransient");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.TransientTrace));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // Same clamp for the minimum distance: zero or negative becomes 0.001 in
                    // ProcessTrace and in the file.
                    if (ProcessTrace.MinDistance <= 0)
                        ProcessTrace.MinDistance = 0.001;
                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeMinDistance");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.MinDistance));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // Refresh rates below 10 are raised to 10; a stored 5 is written, and kept in
                    // memory, as 10.
                    if (ProcessTrace.RefreshRate < 10)
                        ProcessTrace.RefreshRate = 10;
                    a1 = new System.Xml.Linq.XAttribute("Name", "TubeRefreshRate");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessTrace.RefreshRate));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "Suffix");
                    // The suffix is stored as raw text; a null suffix gives an empty Value
                    // element, which both readers skip, so reading it back yields "NA".
                    b1 = new System.Xml.Linq.XElement("Value", Main3DP.Suffix3DP);
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // Point size is forced to at least 1 before saving; 0 or a negative size is
                    // written as 1.
                    if (Main3DP.PointSize <= 0)
                        Main3DP.PointSize = 1;

                    a1 = new System.Xml.Linq.XAttribute("Name", "PointSize");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PointSize));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "ColorPoints");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.ColorPoints.ToArgb()));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // "ColorTube" holds the Main3DP tube colour and is separate from
                    // "ColorTubeTrace" and "ColorTube2" above, which come from ProcessTrace; keep
                    // the three names distinct or a lookup would return whichever element comes
                    // last.
                    a1 = new System.Xml.Linq.XAttribute("Name", "ColorTube");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.ColorTube.ToArgb()));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "ColorGunOff");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.ColorGunOff.ToArgb()));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // Cylinder diameter and height are each clamped to 1 when zero or negative, in
                    // Main3DP and in the file.
                    if (Main3DP.CylDiaTube <= 0)
                        Main3DP.CylDiaTube = 1;

                    a1 = new System.Xml.Linq.XAttribute("Name", "CylDia");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.CylDiaTube));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    if (Main3DP.CylHeightTube <= 0)
                        Main3DP.CylHeightTube = 1;

                    a1 = new System.Xml.Linq.XAttribute("Name", "CylHeight");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.CylHeightTube));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // A non-positive visibility interval is replaced by 100 before it is written.
                    if (Main3DP.FrameVisibilityInterval <= 0)
                        Main3DP.FrameVisibilityInterval = 100;

                    a1 = new System.Xml.Linq.XAttribute("Name", "VisibilityInterval");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.FrameVisibilityInterval));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "InDataFolderName");
                    // The folder name is written unconverted, like the suffix, so an empty or null
                    // name reads back as "NA".
                    b1 = new System.Xml.Linq.XElement("Value", Main3DP.InDataFolderName);
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "LoadTransferedModule");
                    // The two module-loading flags are stored as "True"/"False" text like the
                    // other booleans.
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(FileTransferTools.LoadTransferedModule));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "LoadUnpackedModule");
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(FileTransferTools.LoadUnpackedModule));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    // The per-user local application data folder is the root for 3DP.xml here and
                    // in both readers, so all three paths must stay in step.
                    string strFolderName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                    // The file is written only if the ABB\RobotStudio folder already exists; the
                    // code creates no folder, so on a machine without it the settings are silently
                    // not saved.
                    if (System.IO.Directory.Exists(System.IO.Path.Combine(strFolderName, "ABB", "RobotStudio")))
                    {
                        // XElement.Save replaces any existing 3DP.xml with the whole tree, so
                        // settings absent from this write are dropped from the file.
                        xDoc.Save(System.IO.Path.Combine(strFolderName, "ABB", "RobotStudio", "3DP.xml"));
                    }
                }
            }
            catch
            {
                // Any exception, whether from building the tree, a null colour owner or the save
                // itself, ends here with one log entry, and nothing is written after the failing
                // step.
                Logger.AddMessage(new LogMessage("Write to XML file failed", LogMessageSeverity.Error));
            }
        }

        /// <summary>
        /// Returns the text of the last Setting in 3DP.xml whose first attribute equals strSetting
        /// and whose text is not empty, or "NA" when none matches or the file cannot be read.
        /// Unlike ReadProcessDataXML it maps no missing values to type defaults, so callers must
        /// handle "NA".
        /// </summary>
        public static string ReadXML(string strSetting)
        {
            // "NA" is the sentinel for not found; a stored value of "NA" cannot be told apart from
            // a missing one.
            string strReturn = "NA";
            try
            {
                // Same location that WriteXML saves to; the file is loaded again on every call.
                string strFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ABB", "RobotStudio", "3DP.xml");
                // Load throws if the file is missing or is not well-formed XML, and the catch
                // below turns that into "NA".
                var xDoc = System.Xml.Linq.XElement.Load(strFileName);
                if (xDoc != null)
                {
                    // Descendants searches at any depth, so Setting elements nested below the root
                    // would also be matched.
                    var settings = from settingDetails in xDoc.Descendants("Setting") select settingDetails;
                    foreach (var setting in settings)
                    {
                        // The loop does not stop at the first hit: a later match overwrites
                        // strReturn, so with two "Valid" entries the second wins. A Setting with
                        // no attribute makes FirstAttribute null and throws, which lands in the
                        // catch with whatever was matched so far.
                        if (setting.FirstAttribute.Value == strSetting && setting.Value.Length > 0) strReturn = (string)setting;
                    }
                }
                // Reached with either the matched text or the untouched "NA".
                return strReturn;
            }
            catch
            {
                // On failure the logged error is followed by the current strReturn, which is "NA"
                // unless a match happened before the exception.
                Logger.AddMessage(new LogMessage("Read from XML file failed", LogMessageSeverity.Error));
                return strReturn;
            }
        }

        /// <summary>
        /// Write 3DP settings to XML file
        /// </summary>
        public static System.Xml.Linq.XElement WriteProcessDataXML(string strFileName, bool saveToFile)
        {
            // Root element shared by both writers; every setting is appended directly under it in
            // the order below, and that order does not matter to the readers because they look up
            // by name.
            var xDoc = new System.Xml.Linq.XElement("Settings");
            // Builds every process-related setting, then optionally saves through a dialog; the
            // built element is returned in both the success and the failure path.
            try
            {
                // The process values are passed to XElement as they are, without Convert.ToString,
                // so their text form is whatever XElement produces for those values.
                var a1 = new System.Xml.Linq.XAttribute("Name", "ProcessType");
                var b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ProcessType);
                var c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MotionMode");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.MotionMode);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessSpeed");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ProcessSpeed);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ZoneProcessOnOff");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ProcessOnOffZone);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ZoneProcessIntermediate");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ProcessZone);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ViaSpeed");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ViaSpeed);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ViaZone");
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.ViaZone);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "IgnoreDispOff");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.IgnoreDispOff));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "DynamicSpeed");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.DynamicSpeed));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "SpeedFromGcode");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.SpeedFromGcode));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MinLayerTime");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.MinLayerTime));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MaxTCPspeed");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.MaxTCPspeed));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MinTCPspeed");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.MinTCPspeed));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "FirstLayerSpeed");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.FirstLayerSpeed));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeSpeed");
                // WipeSpeed is stored like the speed and zone names, as its own value, while
                // WipeDelay below is converted to text and read back as a double.
                b1 = new System.Xml.Linq.XElement("Value", ProcessSettings.DataProcess.WipeSpeed);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeDelay");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ProcessSettings.DataProcess.WipeDelay));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Holds the axis position as text; it is appended to each name so axis 0 writes
                // "MechUnit0", "JointNumber0" and so on, and axis 2 writes "MechUnit2".
                string strIndex;
                // One block of eleven settings per entry in ExternalAxesList; no count is stored,
                // so the loader finds entries by matching mechanical unit name and joint number
                // rather than by count.
                for (int i = 0; i < ExternalAxisTools.ExternalAxesList.Count; i++)
                {
                    strIndex = System.Convert.ToString(i);
                    var extAx = ExternalAxisTools.ExternalAxesList[i];
                    a1 = new System.Xml.Linq.XAttribute("Name", "MechUnit" + strIndex);
                    // The unit's Name is stored here, which is the text the loader compares
                    // against each station joint's MechUnit.Name when it rebuilds the list.
                    b1 = new System.Xml.Linq.XElement("Value", extAx.MechUnit.Name);
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "JointNumber" + strIndex);
                    // Stored as text so the loader can compare it with JointNumber.ToString() of
                    // station joints.
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.JointNumber));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "JointType" + strIndex);
                    // Convert.ToString of an enum gives its member name, such as "Rotational" or
                    // "Linear", which is what the loader's switch on JointType expects.
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.JointType));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "StartOffset" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.StartOffset));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "MinMovement" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.MinMovement));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "CalculationType" + strIndex);
                    // CalculationType and GcodeExtAx are read back with ToInt16, so their values
                    // must fit in -32768 to 32767.
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.CalculationType));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "MinOffset" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.MinOffset));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "StartInterpolate" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.StartInterpolate));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "EndInterpolate" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.EndInterpolate));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "SmoothInterpolation" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.SmoothInterpolation));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    a1 = new System.Xml.Linq.XAttribute("Name", "GcodeExtAx" + strIndex);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(extAx.GcodeExtAx));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);
                }

                // Unlike the axis entries above, the extruder's MechUnit object itself is
                // converted to text; the loader matches this text against the Name of each
                // mechanical unit of the controller.
                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderMechUnit");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.MechUnit));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderJointNumber");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.JointNumber));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderJointType");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.JointType));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderRotation");
                // Extruder rotations, rewind and forward amounts and flow factors are read back as
                // doubles; Zeroing, DynamicFlow and Valid as booleans.
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.ExtruderRotation));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderRotationBWD");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.ExtruderRotationBWD));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderPreDistRewind");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.PreDistRewind));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderRewind");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.ExtruderRewind));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ExtruderForward");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.ExtruderForward));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "Zeroing");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.Zeroing));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "DynamicFlow");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.DynamicFlow));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "DynamicFlowFactor");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.FlowFactor));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);


                a1 = new System.Xml.Linq.XAttribute("Name", "DynamicFlowFactorBWD");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.FlowFactorBWD));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // The bare name "Valid" belongs to the extruder; the nozzle and aligned-targets
                // flags use prefixed names so the last-match lookup cannot confuse them.
                a1 = new System.Xml.Linq.XAttribute("Name", "Valid");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.ExtruderData.Valid));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleMechUnit");
                // Nozzle settings mirror the extruder block: the unit is matched by name on load,
                // and the joint type must be one of the enum names for the switch to apply it.
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.MechUnit));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleJointNumber");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.JointNumber));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleJointType");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.JointType));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleMaxDistance");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.MaxDistance));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleReorientDistance");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.ReorientDistance));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleAngle");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.Angle));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleAligned");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.Aligned));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "NozzleValid");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedNozzleData.Valid));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Aligned-targets settings have no mechanical unit of their own, so the loader
                // restores them whether or not a controller is found.
                a1 = new System.Xml.Linq.XAttribute("Name", "AlignedTargetsMaxDistance");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedTargetsData.MaxDistance));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "AlignedTargetsReorientDistance");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedTargetsData.ReorientDistance));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "AlignedTargetsAngle");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedTargetsData.Angle));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "AlignedTargetsTravelVector");
                // TravelVector is read back with ToInt32, so only whole-number text converts.
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedTargetsData.TravelVector));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "AlignedTargetsValid");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(ExternalAxisTools.AlignedTargetsData.Valid));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // The file name "BfTargetsAligned" maps to BaseFrameAlignedTargets.Valid and
                // "BfTargetsDynamic" to DynamicOffset; the loader uses the same pairing.
                a1 = new System.Xml.Linq.XAttribute("Name", "BfTargetsAligned");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.Valid));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "BfTargetsDynamic");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.DynamicOffset));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "BfMaxOffsetAngle");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.MaxOffsetAngle));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "BfMinOffsetAngle");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.MinOffsetAngle));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "BfStartReduce");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.StartReduce));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "BfStopReduce");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(TargetsOrientationsTools.BaseFrameAlignedTargets.StopReduce));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // The three rotations are stored separately; on load they are read back and then
                // combined into ImportTools.CtrlOrientation.
                a1 = new System.Xml.Linq.XAttribute("Name", "RX");
                string strRX = System.Convert.ToString(Main3DP.RotationRX);
                b1 = new System.Xml.Linq.XElement("Value", strRX);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "RY");
                string strRY = System.Convert.ToString(Main3DP.RotationRY);
                b1 = new System.Xml.Linq.XElement("Value", strRY);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "RZ");
                string strRZ = System.Convert.ToString(Main3DP.RotationRZ);
                b1 = new System.Xml.Linq.XElement("Value", strRZ);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Path-tuning names in the file differ from the property names, for example
                // "Distance" holds DistanceFilterMinDist and "MaxDistance" holds
                // DistanceFilterMaxDist; the loader must use the file names shown here.
                a1 = new System.Xml.Linq.XAttribute("Name", "DistanceFilter");
                string strDoFilter = System.Convert.ToString(Main3DP.PathTuneSettings.DistanceFilter);
                b1 = new System.Xml.Linq.XElement("Value", strDoFilter);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "Distance");
                string strDistance = System.Convert.ToString(Main3DP.PathTuneSettings.DistanceFilterMinDist);
                b1 = new System.Xml.Linq.XElement("Value", strDistance);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // "MaxDistance" is a generic name; the nozzle and aligned-targets distances use
                // prefixed names, so this entry stays unique.
                a1 = new System.Xml.Linq.XAttribute("Name", "MaxDistance");
                string strMaxDist = System.Convert.ToString(Main3DP.PathTuneSettings.DistanceFilterMaxDist);
                b1 = new System.Xml.Linq.XElement("Value", strMaxDist);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessOffOnFilterActive");
                string strDoProcessOffOn = System.Convert.ToString(Main3DP.PathTuneSettings.ProcessOffOnFilter);
                b1 = new System.Xml.Linq.XElement("Value", strDoProcessOffOn);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessOffOnDistance");
                string strProcessOffOnDist = System.Convert.ToString(Main3DP.PathTuneSettings.ProcessOffOnMinDist);
                b1 = new System.Xml.Linq.XElement("Value", strProcessOffOnDist);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "LinearFilter");
                string strDoLinearFilter = System.Convert.ToString(Main3DP.PathTuneSettings.LinearFilter);
                b1 = new System.Xml.Linq.XElement("Value", strDoLinearFilter);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // "Radius" is the linear filter radius, stored as a double.
                a1 = new System.Xml.Linq.XAttribute("Name", "Radius");
                string strLinearRadius = System.Convert.ToString(Main3DP.PathTuneSettings.LinearFilterRadius);
                b1 = new System.Xml.Linq.XElement("Value", strLinearRadius);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessOnPreDist");
                // ProcessOnPreDist and ProcessOffPreDist are distances, while ProcessPreDist below
                // is the on/off flag DisplacementOnOff.
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.DisplacementOnDist));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessOffPreDist");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.DisplacementOffDist));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MoveToProgOffPoint");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.MoveToProgOffPoint));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Stored as a boolean even though its name matches the pre-distance pair above;
                // the loader reads it with ToBoolean.
                a1 = new System.Xml.Linq.XAttribute("Name", "ProcessPreDist");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.DisplacementOnOff));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeProcessOff");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.Wipe));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeProcessOffDist");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.WipeDist));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeFwdProcessOff");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.WipeFwd));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeAllProcessOff");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.WipeAll));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "WipeZoffset");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.WipeZoffset));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "ApproachOffset");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.ApproachOffset));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "DepartOffset");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(Main3DP.PathTuneSettings.DepartOffset));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Calibration grid values: start positions, lengths and Z heights are read back as
                // doubles and the two counts as Int32.
                a1 = new System.Xml.Linq.XAttribute("Name", "CalibXstartPos");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibXstartPos));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibYstartPos");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibYstartPos));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibXcount");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibXcount));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibXlength");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibXlength));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibYcount");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibYcount));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibYlength");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibYlength));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibZheightFullComp");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibZheightFullComp));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibZheightEndComp");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibZheightEndComp));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibrationFilePath");
                // The path and file name are stored as raw text, so empty values read back as the
                // literal "NA" string.
                b1 = new System.Xml.Linq.XElement("Value", CalibrationTools.CalibrationFilePath);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibrationFile");
                b1 = new System.Xml.Linq.XElement("Value", CalibrationTools.CalibrationFile);
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibNominalPointsColor");
                // Both calibration point colours use the same signed ARGB integer form as the
                // display colours.
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibNominalPointsColor.ToArgb()));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibratedPointsColor");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibratedPointsColor.ToArgb()));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibPointsSize");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibPointsSize));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "CalibAlign");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(CalibrationTools.CalibAlign));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Extruder heat settings are always written, but the loader applies them only when
                // the extruder heat option is enabled.
                a1 = new System.Xml.Linq.XAttribute("Name", "Overwrite");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.Overwrite));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Setpoints, MaxDeviation and StandStillTimeOut are read back with ToInt16; a
                // value above 32767 overflows and is counted as an error.
                a1 = new System.Xml.Linq.XAttribute("Name", "SetpointHeatZone1");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.SetpointHeatZone1));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "SetpointHeatZone2");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.SetpointHeatZone2));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "SetpointHeatZone3");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.SetpointHeatZone3));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "SetpointHeatZone4");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.SetpointHeatZone4));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "MaxDeviation");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.MaxDeviation));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "StandStillTimeOut");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.ExtruderHeatSettings.StandStillTimeOut));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "PrintBedSetpointOverwrite");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedSetpoint.Overwrite));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                a1 = new System.Xml.Linq.XAttribute("Name", "PrintBedSetpointMaxDeviation");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedSetpoint.MaxDeviation));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // The count is written before the entries because the loader reads it first to
                // know how many indexed entries to fetch.
                a1 = new System.Xml.Linq.XAttribute("Name", "PrintBedZonesSetpointListCount");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedZonesSetpointList.Count));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Each setpoint becomes three settings, for layer, zone and value, keyed by column
                // number and list index.
                for (int i = 0; i < GlobalData.PrintBedZonesSetpointList.Count; i++)
                {
                    // For i = 1 this yields "PrintBedZonesSetpointList_1_1", then the _2_ and _3_
                    // keys for zone and value.
                    string strIndex1 = string.Format("PrintBedZonesSetpointList_1_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedZonesSetpointList[i].Layer));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    strIndex1 = string.Format("PrintBedZonesSetpointList_2_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedZonesSetpointList[i].Zone));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    strIndex1 = string.Format("PrintBedZonesSetpointList_3_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.PrintBedZonesSetpointList[i].Value));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);
                }

                // Fans use the same count-then-entries layout as the print bed list, with the
                // FansSetpointList prefix.
                a1 = new System.Xml.Linq.XAttribute("Name", "FansSetpointOverwrite");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.FansSetpoint.Overwrite));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // The loader reads this count before fetching any FansSetpointList entries.
                a1 = new System.Xml.Linq.XAttribute("Name", "FansSetpointListCount");
                b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.FansSetpointList.Count));
                c1 = new System.Xml.Linq.XElement("Setting");
                c1.Add(a1);
                c1.Add(b1);
                xDoc.Add(c1);

                // Entries use the same three-key scheme: FansSetpointList_1_i for layer, _2_i for
                // zone and _3_i for value.
                for (int i = 0; i < GlobalData.FansSetpointList.Count; i++)
                {
                    string strIndex1 = string.Format("FansSetpointList_1_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.FansSetpointList[i].Layer));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    strIndex1 = string.Format("FansSetpointList_2_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.FansSetpointList[i].Zone));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);

                    strIndex1 = string.Format("FansSetpointList_3_{0}", i);
                    a1 = new System.Xml.Linq.XAttribute("Name", strIndex1);
                    b1 = new System.Xml.Linq.XElement("Value", System.Convert.ToString(GlobalData.FansSetpointList[i].Value));
                    c1 = new System.Xml.Linq.XElement("Setting");
                    c1.Add(a1);
                    c1.Add(b1);
                    xDoc.Add(c1);
                }

                // Without saveToFile the element is only returned, which is how WriteXML reuses
                // it.
                if (saveToFile)
                {
                    using (SaveFileDialog sfd = new SaveFileDialog())
                    {
                        // The .3dpxml filter matches the one in the open dialog of
                        // Load3DPsettingsFromXML, so files saved here can be picked there.
                        sfd.Filter = "3DP settings|*.3dpxml";
                        sfd.Title = "Save 3DP settings file";
                        // strFileName only pre-fills the dialog; the path actually used is
                        // whatever the user confirms.
                        sfd.FileName = strFileName;

                        // Cancelling, or confirming with an empty name, skips the save, and the
                        // built element is still returned.
                        if (sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(sfd.FileName))
                        {
                            // OpenFile opens the chosen file for writing, and disposing the stream
                            // closes it after the save.
                            using (var stream = sfd.OpenFile())
                            {
                                xDoc.Save(stream);
                            }
                        }
                    }
                }
                // The caller gets the element whether or not it was saved, so it can append more
                // settings.
                return xDoc;
            }
            catch
            {
                // A failure part way through returns the element with only the settings added
                // before the fault; WriteXML would then append its own settings to that partial
                // tree.
                Logger.AddMessage(new LogMessage("Write to 3DPXML file failed", LogMessageSeverity.Error));
                return xDoc;
            }

        }

        /// <summary>
        /// Returns the text of the last non-empty Setting named strSetting in strFile. When none
        /// exists it returns a default chosen by strType: "0" for "int" and "double", "false" for
        /// "bool", and "NA" for any other type such as "string". If the file cannot be loaded it
        /// returns "NA" without that mapping, so a numeric caller's conversion then throws.
        /// </summary>
        public static string ReadProcessDataXML(string strSetting, string strFile, string strType)
        {
            // Starts as the not-found sentinel that the type mapping below replaces.
            string strReturn = "NA";
            try
            {
                // The file is loaded and parsed again on every call; Load3DPsettingsFromXML calls
                // this once per setting and more inside its loops.
                var xDoc = System.Xml.Linq.XElement.Load(strFile);
                if (xDoc != null)
                {
                    // Matches Setting elements at any depth, as in ReadXML.
                    var settings = from settingDetails in xDoc.Descendants("Setting") select settingDetails;
                    foreach (var setting in settings)
                    {
                        // Later matches overwrite earlier ones, and empty text is skipped, so an
                        // empty Value counts as missing and gets the type default.
                        if (setting.FirstAttribute.Value == strSetting && setting.Value.Length > 0) strReturn = (string)setting;
                    }
                }

                if (strReturn == "NA")
                {
                    switch (strType)
                    {
                        case "int":
                        case "double":
                            strReturn = "0";
                            break;
                        // "false" parses with Convert.ToBoolean, so a missing flag loads as off.
                        case "bool":
                            strReturn = "false";
                            break;
                    }
                }

                // For "string" or any other type name a missing setting is returned as the literal
                // "NA", which callers then assign as is.
                return strReturn;
            }
            catch
            {
                Logger.AddMessage(new LogMessage("Read from 3DPXML file failed", LogMessageSeverity.Error));
                return strReturn;
            }
        }

        /// <summary>
        /// Load 3DP settings from XML file
        /// </summary>
        public static void Load3DPsettingsFromXML(bool Init3DP)
        {
            // Everything below sits in one outer try; the inner try blocks let a single bad value
            // fail without stopping the others, and only exceptions outside them reach the outer
            // catch.
            try
            {
                // An empty name means no file was chosen or found, which skips all reads below.
                string strFileName = "";
                // Counts conversions that threw; missing numeric and boolean settings do not count
                // because ReadProcessDataXML gives them defaults, so this mainly counts malformed
                // or out-of-range values.
                int intError = 0;

                // Init3DP false means a user-started load through a dialog; true means the
                // start-up path that reads 3DP.xml without asking.
                if (!Init3DP)
                {
                    // The dialog is disposed after use; a cancelled dialog leaves strFileName
                    // empty.
                    using (OpenFileDialog ofd = new OpenFileDialog())
                    {
                        ofd.Filter = "3DP settings|*.3dpxml";
                        ofd.Title = "Open 3DP settings file";

                        // Only an OK result supplies a file name.
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            strFileName = ofd.FileName;
                        }
                    }
                }
                else
                {
                    // Same folder WriteXML saves to; when the file is absent at start-up nothing
                    // is loaded and no error is shown.
                    string strFolderName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    // File.Exists is checked here, while WriteXML checks only the folder.
                    if (System.IO.File.Exists(System.IO.Path.Combine(strFolderName, "ABB", "RobotStudio", "3DP.xml")))
                    {
                        strFileName = System.IO.Path.Combine(strFolderName, "ABB", "RobotStudio", "3DP.xml");
                    }
                }

                // Guards every read; without a file the method skips straight to the error-count
                // check with intError at 0.
                if (strFileName.Length > 0)
                {
                    try
                    {
                        // String settings are assigned unchecked, so a setting missing from the
                        // file sets ProcessType to the text "NA", and the process-definition match
                        // further down then finds nothing with that name.
                        ProcessSettings.DataProcess.ProcessType = ReadProcessDataXML("ProcessType", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.MotionMode = ReadProcessDataXML("MotionMode", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.ProcessSpeed = ReadProcessDataXML("ProcessSpeed", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.ProcessOnOffZone = ReadProcessDataXML("ZoneProcessOnOff", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.ProcessZone = ReadProcessDataXML("ZoneProcessIntermediate", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.ViaSpeed = ReadProcessDataXML("ViaSpeed", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.ViaZone = ReadProcessDataXML("ViaZone", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        // A missing flag becomes "false"; text such as "yes" throws
                        // FormatException, which is counted.
                        ProcessSettings.DataProcess.IgnoreDispOff = System.Convert.ToBoolean(ReadProcessDataXML("IgnoreDispOff", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.DynamicSpeed = System.Convert.ToBoolean(ReadProcessDataXML("DynamicSpeed", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.SpeedFromGcode = System.Convert.ToBoolean(ReadProcessDataXML("SpeedFromGcode", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        // A missing number becomes 0; text written under a different decimal
                        // separator may fail to parse and is counted.
                        ProcessSettings.DataProcess.MinLayerTime = System.Convert.ToDouble(ReadProcessDataXML("MinLayerTime", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.MaxTCPspeed = System.Convert.ToDouble(ReadProcessDataXML("MaxTCPspeed", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.MinTCPspeed = System.Convert.ToDouble(ReadProcessDataXML("MinTCPspeed", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // Read as Int32 to match the integer property; a fractional value in the
                        // file throws and is counted.
                        ProcessSettings.DataProcess.FirstLayerSpeed = System.Convert.ToInt32(ReadProcessDataXML("FirstLayerSpeed", strFileName, "int"));
                    }
                    catch { intError++; }

                    try
                    {
                        ProcessSettings.DataProcess.WipeDelay = System.Convert.ToDouble(ReadProcessDataXML("WipeDelay", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // WipeSpeed is read as plain text, so a missing entry yields "NA".
                        ProcessSettings.DataProcess.WipeSpeed = ReadProcessDataXML("WipeSpeed", strFileName, "string");
                    }
                    catch { intError++; }

                    //Process template
                    //Find process definitions with the active task
                    foreach (var pd in ABB.Robotics.RobotStudio.Stations.Station.ActiveStation?.ActiveTask?.ProcessDefinitions ?? Enumerable.Empty<ABB.Robotics.RobotStudio.Stations.RsProcessDefinition>())
                    {
                        //Does the process definition have the same name as the process type
                        if (pd.Name == ProcessSettings.DataProcess.ProcessType)
                        {
                            //Set as active process definition
                            ABB.Robotics.RobotStudio.Stations.Station.ActiveStation.ActiveTask.ActiveProcessDefinition = pd;
                            //Update the process speed and zone
                            ProcessSettings.UpdateProcessTemplate(pd.ActiveProcessTemplate,
                            ProcessSettings.DataProcess.ProcessSpeed,
                            ProcessSettings.DataProcess.ProcessZone);
                        }
                    }

                    // The list is emptied first and rebuilt only from joints present in the
                    // current station, so axes stored in the file with no matching station joint
                    // are dropped.
                    ExternalAxisTools.ExternalAxesList.Clear();
                    // The station's current external joints drive the rebuild; the file is only
                    // searched for settings that match them.
                    var extJoints = ExternalAxisTools.ExternalJoints(false, false);
                    // One candidate per station joint; it is added only if a stored entry matches
                    // it.
                    for (int i = 0; i < extJoints.Count; i++)
                    {
                        // Starts from a fresh object, so fields whose conversion fails keep their
                        // constructed defaults.
                        var newExtAx = new Data3DPexternalAxis();

                        // Searches file indices 0 to extJoints.Count-1 for an entry whose MechUnit
                        // and JointNumber equal this joint. Example: the station has A/1 and B/1
                        // and the file stores B at index 0 and A at index 1, so joint A gets
                        // strIndex "1". When nothing matches, FirstOrDefault returns 0, so the
                        // check below must confirm index 0 itself.
                        string strIndex = System.Convert.ToString(Enumerable.Range(0, extJoints.Count).FirstOrDefault(j => ReadProcessDataXML("MechUnit" + j, strFileName, "string") == extJoints[i].MechUnit.Name && ReadProcessDataXML("JointNumber" + j, strFileName, "string") == extJoints[i].JointNumber.ToString()));

                        // Accepts the joint if the chosen index really matches, or if the joint's
                        // text is "IRBPA positioner" and the file's JointNumber0 is "3"; otherwise
                        // this joint is skipped and not added.
                        if ((ReadProcessDataXML("MechUnit" + strIndex, strFileName, "string") == extJoints[i].MechUnit.Name &&
                            ReadProcessDataXML("JointNumber" + strIndex, strFileName, "string") == extJoints[i].JointNumber.ToString()) ||
                            (extJoints[i].ToString() == "IRBPA positioner" && ReadProcessDataXML("JointNumber0", strFileName, "string") == "3"))
                        {
                            // For that positioner case the settings are taken from index 0
                            // whatever the search returned.
                            if (extJoints[i].ToString() == "IRBPA positioner" && ReadProcessDataXML("JointNumber0", strFileName, "string") == "3")
                            {
                                strIndex = "0";
                            }

                            // The live station unit and joint number are used instead of the
                            // stored text, so the entry refers to objects in the current station.
                            newExtAx.MechUnit = extJoints[i].MechUnit;
                            newExtAx.JointNumber = extJoints[i].JointNumber;

                            // Only the three enum names are applied; any other text, including
                            // "NA" from a missing entry, leaves JointType as constructed.
                            switch (ReadProcessDataXML("JointType" + strIndex, strFileName, "string"))
                            {
                                case "Rotational":
                                    newExtAx.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Rotational;
                                    break;
                                case "Linear":
                                    newExtAx.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Linear;
                                    break;
                                case "Undefined":
                                    newExtAx.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Undefined;
                                    break;
                            }

                            try
                            {
                                // Each value is read with the matched suffix, for example
                                // StartOffset1 for file index 1; a failed conversion keeps the
                                // default and is counted.
                                newExtAx.StartOffset = System.Convert.ToDouble(ReadProcessDataXML("StartOffset" + strIndex, strFileName, "double"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.MinMovement = System.Convert.ToDouble(ReadProcessDataXML("MinMovement" + strIndex, strFileName, "double"));
                            }
                            catch { intError++; }

                            try
                            {
                                // ToInt16 overflows on values outside -32768 to 32767, which is
                                // counted as an error.
                                newExtAx.CalculationType = System.Convert.ToInt16(ReadProcessDataXML("CalculationType" + strIndex, strFileName, "int"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.MinOffset = System.Convert.ToDouble(ReadProcessDataXML("MinOffset" + strIndex, strFileName, "double"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.StartInterpolate = System.Convert.ToDouble(ReadProcessDataXML("StartInterpolate" + strIndex, strFileName, "double"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.EndInterpolate = System.Convert.ToDouble(ReadProcessDataXML("EndInterpolate" + strIndex, strFileName, "double"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.SmoothInterpolation = System.Convert.ToBoolean(ReadProcessDataXML("SmoothInterpolation" + strIndex, strFileName, "bool"));
                            }
                            catch { intError++; }

                            try
                            {
                                newExtAx.GcodeExtAx = System.Convert.ToInt16(ReadProcessDataXML("GcodeExtAx" + strIndex, strFileName, "int"));
                            }
                            catch { intError++; }

                            // Added in station joint order, not in file order.
                            ExternalAxisTools.ExternalAxesList.Add(newExtAx);
                        }
                    }


                    //Extruder orientation
                    if (ABB.Robotics.RobotStudio.Stations.Station.ActiveStation?.ActiveTask?.Parent is ABB.Robotics.RobotStudio.Stations.RsIrc5Controller irc5Controller)
                    {
                        // Runs only when the active task's parent is an IRC5 controller; otherwise
                        // extruder and nozzle settings stay as they were.
                        foreach (var mu in irc5Controller.MechanicalUnits)
                        {
                            // The stored name is read from the file again for each mechanical
                            // unit; if no unit has that name, no extruder field is changed.
                            if (mu.Name == ReadProcessDataXML("ExtruderMechUnit", strFileName, "string"))
                            {
                                // The controller's live unit is stored, not the text from the
                                // file.
                                ExternalAxisTools.ExtruderData.MechUnit = mu;
                                try
                                {
                                    // A missing joint number becomes 0 through the int default.
                                    ExternalAxisTools.ExtruderData.JointNumber = System.Convert.ToInt16(ReadProcessDataXML("ExtruderJointNumber", strFileName, "int"));
                                }
                                catch { intError++; }

                                // As for external axes, only the three enum names update
                                // JointType.
                                switch (ReadProcessDataXML("ExtruderJointType", strFileName, "string"))
                                {
                                    case "Rotational":
                                        ExternalAxisTools.ExtruderData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Rotational;
                                        break;
                                    case "Linear":
                                        ExternalAxisTools.ExtruderData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Linear;
                                        break;
                                    case "Undefined":
                                        ExternalAxisTools.ExtruderData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Undefined;
                                        break;
                                }

                                try
                                {
                                    // The remaining extruder values are read only for the matched
                                    // unit; each failed conversion is counted and leaves its field
                                    // unchanged.
                                    ExternalAxisTools.ExtruderData.ExtruderRotation = System.Convert.ToDouble(ReadProcessDataXML("ExtruderRotation", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.ExtruderRotationBWD = System.Convert.ToDouble(ReadProcessDataXML("ExtruderRotationBWD", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.PreDistRewind = System.Convert.ToDouble(ReadProcessDataXML("ExtruderPreDistRewind", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.ExtruderRewind = System.Convert.ToDouble(ReadProcessDataXML("ExtruderRewind", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.ExtruderForward = System.Convert.ToDouble(ReadProcessDataXML("ExtruderForward", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.Zeroing = System.Convert.ToBoolean(ReadProcessDataXML("Zeroing", strFileName, "bool"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.DynamicFlow = System.Convert.ToBoolean(ReadProcessDataXML("DynamicFlow", strFileName, "bool"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.FlowFactor = System.Convert.ToDouble(ReadProcessDataXML("DynamicFlowFactor", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.ExtruderData.FlowFactorBWD = System.Convert.ToDouble(ReadProcessDataXML("DynamicFlowFactorBWD", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    // Reads the generic "Valid" name, which the writer uses for
                                    // the extruder only.
                                    ExternalAxisTools.ExtruderData.Valid = System.Convert.ToBoolean(ReadProcessDataXML("Valid", strFileName, "bool"));
                                }
                                catch { intError++; }
                            }
                        }

                        // A second pass for the nozzle, matching on NozzleMechUnit; the extruder
                        // and nozzle may name the same unit.
                        foreach (var mu in irc5Controller.MechanicalUnits)
                        {
                            // If no unit matches, all nozzle settings are left as they were.
                            if (mu.Name == ReadProcessDataXML("NozzleMechUnit", strFileName, "string"))
                            {
                                // Stores the live unit object, as for the extruder.
                                ExternalAxisTools.AlignedNozzleData.MechUnit = mu;
                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.JointNumber = System.Convert.ToInt16(ReadProcessDataXML("NozzleJointNumber", strFileName, "int"));
                                }
                                catch { intError++; }

                                switch (ReadProcessDataXML("NozzleJointType", strFileName, "string"))
                                {
                                    case "Rotational":
                                        ExternalAxisTools.AlignedNozzleData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Rotational;
                                        break;
                                    case "Linear":
                                        ExternalAxisTools.AlignedNozzleData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Linear;
                                        break;
                                    case "Undefined":
                                        ExternalAxisTools.AlignedNozzleData.JointType = ABB.Robotics.RobotStudio.Stations.JointType.Undefined;
                                        break;
                                }

                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.MaxDistance = System.Convert.ToDouble(ReadProcessDataXML("NozzleMaxDistance", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.ReorientDistance = System.Convert.ToDouble(ReadProcessDataXML("NozzleReorientDistance", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.Angle = System.Convert.ToDouble(ReadProcessDataXML("NozzleAngle", strFileName, "double"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.Aligned = System.Convert.ToBoolean(ReadProcessDataXML("NozzleAligned", strFileName, "bool"));
                                }
                                catch { intError++; }

                                try
                                {
                                    ExternalAxisTools.AlignedNozzleData.Valid = System.Convert.ToBoolean(ReadProcessDataXML("NozzleValid", strFileName, "bool"));
                                }
                                catch { intError++; }

                            }
                        } // MechanicalUnits
                    } // IRC5


                    try
                    {
                        // Aligned-target values are applied whether or not a controller was found.
                        ExternalAxisTools.AlignedTargetsData.MaxDistance = System.Convert.ToDouble(ReadProcessDataXML("AlignedTargetsMaxDistance", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        ExternalAxisTools.AlignedTargetsData.ReorientDistance = System.Convert.ToDouble(ReadProcessDataXML("AlignedTargetsReorientDistance", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        ExternalAxisTools.AlignedTargetsData.Angle = System.Convert.ToDouble(ReadProcessDataXML("AlignedTargetsAngle", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // Stored as an integer; a missing entry gives 0.
                        ExternalAxisTools.AlignedTargetsData.TravelVector = System.Convert.ToInt32(ReadProcessDataXML("AlignedTargetsTravelVector", strFileName, "int"));
                    }
                    catch { intError++; }

                    try
                    {
                        ExternalAxisTools.AlignedTargetsData.Valid = System.Convert.ToBoolean(ReadProcessDataXML("AlignedTargetsValid", strFileName, "bool"));
                    }
                    catch { intError++; }


                    //Tool orientation 
                    try
                    {
                        // Maps back to Valid, matching the writer's "BfTargetsAligned" name.
                        TargetsOrientationsTools.BaseFrameAlignedTargets.Valid = System.Convert.ToBoolean(ReadProcessDataXML("BfTargetsAligned", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        TargetsOrientationsTools.BaseFrameAlignedTargets.DynamicOffset = System.Convert.ToBoolean(ReadProcessDataXML("BfTargetsDynamic", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        TargetsOrientationsTools.BaseFrameAlignedTargets.MaxOffsetAngle = System.Convert.ToDouble(ReadProcessDataXML("BfMaxOffsetAngle", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        TargetsOrientationsTools.BaseFrameAlignedTargets.MinOffsetAngle = System.Convert.ToDouble(ReadProcessDataXML("BfMinOffsetAngle", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        TargetsOrientationsTools.BaseFrameAlignedTargets.StartReduce = System.Convert.ToDouble(ReadProcessDataXML("BfStartReduce", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        TargetsOrientationsTools.BaseFrameAlignedTargets.StopReduce = System.Convert.ToDouble(ReadProcessDataXML("BfStopReduce", strFileName, "double"));
                    }
                    catch { intError++; }


                    try
                    {
                        // All three rotations must be read before the orientation vector below is
                        // built from them.
                        Main3DP.RotationRX = System.Convert.ToDouble(ReadProcessDataXML("RX", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.RotationRY = System.Convert.ToDouble(ReadProcessDataXML("RY", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.RotationRZ = System.Convert.ToDouble(ReadProcessDataXML("RZ", strFileName, "double"));
                    }
                    catch { intError++; }

                    // Built from the Main3DP fields, so a rotation that failed to convert
                    // contributes its previous value.
                    ImportTools.CtrlOrientation = new ABB.Robotics.Math.Vector3(Main3DP.RotationRX, Main3DP.RotationRY, Main3DP.RotationRZ);

                    //Path tuning settings
                    try
                    {
                        // Path-tuning values use the file names from the writer, which differ from
                        // the property names.
                        Main3DP.PathTuneSettings.DistanceFilter = System.Convert.ToBoolean(ReadProcessDataXML("DistanceFilter", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        // "Distance" holds the distance filter's minimum distance.
                        Main3DP.PathTuneSettings.DistanceFilterMinDist = System.Convert.ToDouble(ReadProcessDataXML("Distance", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.DistanceFilterMaxDist = System.Convert.ToDouble(ReadProcessDataXML("MaxDistance", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.ProcessOffOnFilter = System.Convert.ToBoolean(ReadProcessDataXML("ProcessOffOnFilterActive", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.ProcessOffOnMinDist = System.Convert.ToDouble(ReadProcessDataXML("ProcessOffOnDistance", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.LinearFilter = System.Convert.ToBoolean(ReadProcessDataXML("LinearFilter", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.LinearFilterRadius = System.Convert.ToDouble(ReadProcessDataXML("Radius", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.DisplacementOnDist = System.Convert.ToDouble(ReadProcessDataXML("ProcessOnPreDist", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // "ProcessPreDist" is the on/off flag, read as a boolean.
                        Main3DP.PathTuneSettings.DisplacementOnOff = System.Convert.ToBoolean(ReadProcessDataXML("ProcessPreDist", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.DisplacementOffDist = System.Convert.ToDouble(ReadProcessDataXML("ProcessOffPreDist", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.MoveToProgOffPoint = System.Convert.ToBoolean(ReadProcessDataXML("MoveToProgOffPoint", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.Wipe = System.Convert.ToBoolean(ReadProcessDataXML("WipeProcessOff", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.WipeDist = System.Convert.ToDouble(ReadProcessDataXML("WipeProcessOffDist", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // WipeAll and WipeFwd are read in the opposite order to how they were
                        // written, which has no effect because lookup is by name.
                        Main3DP.PathTuneSettings.WipeAll = System.Convert.ToBoolean(ReadProcessDataXML("WipeAllProcessOff", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.WipeFwd = System.Convert.ToBoolean(ReadProcessDataXML("WipeFwdProcessOff", strFileName, "bool"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.WipeZoffset = System.Convert.ToDouble(ReadProcessDataXML("WipeZoffset", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        Main3DP.PathTuneSettings.ApproachOffset = System.Convert.ToDouble(ReadProcessDataXML("ApproachOffset", strFileName, "double"));
                    }
                    catch { intError++; }


                    try
                    {
                        Main3DP.PathTuneSettings.DepartOffset = System.Convert.ToDouble(ReadProcessDataXML("DepartOffset", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // Calibration start positions, lengths and heights default to 0 when
                        // missing.
                        CalibrationTools.CalibXstartPos = System.Convert.ToDouble(ReadProcessDataXML("CalibXstartPos", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibYstartPos = System.Convert.ToDouble(ReadProcessDataXML("CalibYstartPos", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        // Counts are Int32; a missing count becomes 0.
                        CalibrationTools.CalibXcount = System.Convert.ToInt32(ReadProcessDataXML("CalibXcount", strFileName, "int"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibXlength = System.Convert.ToDouble(ReadProcessDataXML("CalibXlength", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibYcount = System.Convert.ToInt32(ReadProcessDataXML("CalibYcount", strFileName, "int"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibYlength = System.Convert.ToDouble(ReadProcessDataXML("CalibYlength", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibZheightFullComp = System.Convert.ToDouble(ReadProcessDataXML("CalibZheightFullComp", strFileName, "double"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibZheightEndComp = System.Convert.ToDouble(ReadProcessDataXML("CalibZheightEndComp", strFileName, "double"));
                    }
                    catch { intError++; }


                    try
                    {
                        // Path and file name are plain strings, so missing entries become "NA".
                        CalibrationTools.CalibrationFilePath = ReadProcessDataXML("CalibrationFilePath", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibrationFile = ReadProcessDataXML("CalibrationFile", strFileName, "string");
                    }
                    catch { intError++; }

                    try
                    {
                        // Converts the stored signed ARGB integer back to a colour; a missing
                        // entry gives 0, which is a fully transparent black.
                        CalibrationTools.CalibNominalPointsColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(ReadProcessDataXML("CalibNominalPointsColor", strFileName, "int")));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibratedPointsColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(ReadProcessDataXML("CalibratedPointsColor", strFileName, "int")));
                    }
                    catch { intError++; }

                    try
                    {
                        // Point size is read as Int32 with 0 as the missing default; no clamp is
                        // applied here, unlike WriteXML's clamps on display sizes.
                        CalibrationTools.CalibPointsSize = System.Convert.ToInt32(ReadProcessDataXML("CalibPointsSize", strFileName, "int"));
                    }
                    catch { intError++; }

                    try
                    {
                        CalibrationTools.CalibAlign = System.Convert.ToBoolean(ReadProcessDataXML("CalibAlign", strFileName, "bool"));
                    }
                    catch { intError++; }

                    //Heat and Fan tab
                    if (RS_3DP.option3DPextrudeHeat)
                    {
                        try
                        {
                            // Heat settings are applied only when the extruder heat option is on.
                            GlobalData.ExtruderHeatSettings.Overwrite = System.Convert.ToBoolean(ReadProcessDataXML("Overwrite", strFileName, "bool"));
                        }
                        catch { intError++; }

                        try
                        {
                            // Setpoints are read with ToInt16; an overflow is counted and leaves
                            // the field unchanged.
                            GlobalData.ExtruderHeatSettings.SetpointHeatZone1 = System.Convert.ToInt16(ReadProcessDataXML("SetpointHeatZone1", strFileName, "int"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.ExtruderHeatSettings.SetpointHeatZone2 = System.Convert.ToInt16(ReadProcessDataXML("SetpointHeatZone2", strFileName, "int"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.ExtruderHeatSettings.SetpointHeatZone3 = System.Convert.ToInt16(ReadProcessDataXML("SetpointHeatZone3", strFileName, "int"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.ExtruderHeatSettings.SetpointHeatZone4 = System.Convert.ToInt16(ReadProcessDataXML("SetpointHeatZone4", strFileName, "int"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.ExtruderHeatSettings.MaxDeviation = System.Convert.ToInt16(ReadProcessDataXML("MaxDeviation", strFileName, "int"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.ExtruderHeatSettings.StandStillTimeOut = System.Convert.ToInt16(ReadProcessDataXML("StandStillTimeOut", strFileName, "int"));
                        }
                        catch { intError++; }
                    }
                    else
                    {
                        // Without the option the heat settings are cleared rather than left at
                        // previous values.
                        GlobalData.ExtruderHeatSettings.Clear();
                    }

                    // Print bed data is loaded only with the print bed control option.
                    if (RS_3DP.optionPrintBedControl)
                    {
                        try
                        {
                            GlobalData.PrintBedSetpoint.Overwrite = System.Convert.ToBoolean(ReadProcessDataXML("PrintBedSetpointOverwrite", strFileName, "bool"));
                        }
                        catch { intError++; }

                        try
                        {
                            GlobalData.PrintBedSetpoint.MaxDeviation = System.Convert.ToInt16(ReadProcessDataXML("PrintBedSetpointMaxDeviation", strFileName, "int"));
                        }
                        catch { intError++; }

                        // Emptied before the count is read, so a failed or missing count leaves an
                        // empty list.
                        GlobalData.PrintBedZonesSetpointList.Clear();
                        // Stays 0 if the conversion throws, which skips the loop.
                        int intPrintBedCount = 0;
                        try
                        {
                            // A missing count maps to "0", giving no entries; the conversion is
                            // ToInt16 even though the variable is an int.
                            intPrintBedCount = System.Convert.ToInt16(ReadProcessDataXML("PrintBedZonesSetpointListCount", strFileName, "int"));
                        }
                        catch { intError++; }

                        // Reads exactly the stored count of entries; indices beyond it in the file
                        // are ignored.
                        for (int i = 0; i < intPrintBedCount; i++)
                        {
                            // Each entry starts fresh, so a field whose conversion fails keeps its
                            // default while the entry is still added.
                            var newPrintBedZoneSetpoint = new Data3DPsetpoint();

                            // Builds the same keys the writer used, for example
                            // PrintBedZonesSetpointList_1_0 for the first layer.
                            string strIndex1 = string.Format("PrintBedZonesSetpointList_1_{0}", i);
                            try
                            {
                                newPrintBedZoneSetpoint.Layer = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }


                            strIndex1 = string.Format("PrintBedZonesSetpointList_2_{0}", i);
                            try
                            {
                                newPrintBedZoneSetpoint.Zone = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }

                            strIndex1 = string.Format("PrintBedZonesSetpointList_3_{0}", i);
                            try
                            {
                                newPrintBedZoneSetpoint.Value = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }

                            // Added even if some fields failed, so the list length always equals
                            // the count read.
                            GlobalData.PrintBedZonesSetpointList.Add(newPrintBedZoneSetpoint);
                        }

                    }
                    else
                    {
                        // Without the option only the Overwrite flag is reset; the zone setpoint
                        // list keeps whatever it held before.
                        GlobalData.PrintBedSetpoint.Overwrite = false;
                    }

                    // Fan data follows the same option-gated, count-driven pattern as the print
                    // bed.
                    if (RS_3DP.optionFanControl)
                    {
                        try
                        {
                            GlobalData.FansSetpoint.Overwrite = System.Convert.ToBoolean(ReadProcessDataXML("FansSetpointOverwrite", strFileName, "bool"));
                        }
                        catch { intError++; }

                        // Cleared first, so a missing count results in an empty fan list.
                        GlobalData.FansSetpointList.Clear();
                        int intFansCounter = 0;
                        try
                        {
                            // ToInt16 overflow or bad text leaves the counter at 0 and is counted.
                            intFansCounter = System.Convert.ToInt16(ReadProcessDataXML("FansSetpointListCount", strFileName, "int"));
                        }
                        catch { intError++; }

                        // One entry per stored index, keyed FansSetpointList_1_i, _2_i and _3_i.
                        for (int i = 0; i < intFansCounter; i++)
                        {
                            var newFansSetpoint = new Data3DPsetpoint();

                            string strIndex1 = string.Format("FansSetpointList_1_{0}", i);
                            try
                            {
                                newFansSetpoint.Layer = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }


                            strIndex1 = string.Format("FansSetpointList_2_{0}", i);
                            try
                            {
                                newFansSetpoint.Zone = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }

                            strIndex1 = string.Format("FansSetpointList_3_{0}", i);
                            try
                            {
                                newFansSetpoint.Value = System.Convert.ToInt16(ReadProcessDataXML(strIndex1, strFileName, "int"));
                            }
                            catch { intError++; }

                            // Entries are added even when a field failed to convert, keeping list
                            // length equal to the count.
                            GlobalData.FansSetpointList.Add(newFansSetpoint);
                        }
                    }
                    else
                    {
                        // Only the Overwrite flag is reset; FansSetpointList is left unchanged.
                        GlobalData.FansSetpoint.Overwrite = false;
                    }

                    //refresh filters
                    var mainFormPathTune1 = RS_3DP.Window3DP?.Control as Main3DP;
                    // Recalculates the path filters from the newly loaded path-tuning values when
                    // the 3DP window is open; without the window the call is skipped.
                    mainFormPathTune1?.FilterCalculations(true, true);

                    // The external-axis view is refreshed only for user-started loads, not at
                    // start-up.
                    if (!Init3DP)
                    {
                        var mainForm = RS_3DP.Window3DP?.Control as Main3DP;
                        // Passes the rebuilt axis list and the extruder, nozzle and aligned-target
                        // data so the window shows what was just loaded.
                        mainForm?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList,
                                                    ExternalAxisTools.ExtruderData,
                                                    ExternalAxisTools.AlignedNozzleData,
                                                    ExternalAxisTools.AlignedTargetsData);
                    }
                }

                // Checked even when no file was read, in which case intError is 0.
                if (intError > 0)
                {
                    // One summary entry gives the number of failed conversions, with no names;
                    // missing numeric and boolean settings are not included because they received
                    // defaults.
                    Logger.AddMessage(new LogMessage(intError.ToString() + " settings was missing or of wrong format.", LogMessageSeverity.Error));
                }
                else
                {
                    // The success message is logged only for user-started loads, so start-up stays
                    // quiet.
                    if (!Init3DP)
                    {
                        Logger.AddMessage(new LogMessage("3DP - settings loaded.", LogMessageSeverity.Information));
                    }
                }
            }
            catch
            {
                // At start-up an unexpected failure is swallowed with no message box or log entry;
                // only a user-started load reports it.
                if (!Init3DP)
                {
                    // The message box waits for the user before the log entry is written.
                    MessageBox.Show("Load 3DP settings failed.", "Load 3DP settings", MessageBoxButtons.OK);
                    Logger.AddMessage(new LogMessage("3DP - Load settings failed.", LogMessageSeverity.Error));
                }
            }
        }
    }

}
