/*
 * Writes RAPID module files for an IRC5 robot controller from 3D-printing path data held in
 * RobotStudio. WriteExportsModule scans an export folder and writes a fixed-size persistent array
 * of its subfolder names plus a count. WriteModuleHeaderCfidata opens a target-array module. The
 * caller then calls WriteCFIdata or WriteCFIdata_2 once per target on the same StreamWriter,
 * marking the first and last targets; the last call pads the array, writes the closing procedure
 * and closes the writer. WriteMainModule3DP writes a separate main module whose settings and
 * execute call depend on the lead instruction found in the active process template. The static
 * Evalue carries the previous extrusion length from one target call to the next, so targets must
 * be written in path order.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Controllers.FileSystem;
using ABB.Robotics.RobotStudio.Controllers.RapidDomain;
using System.Globalization;
using ABB.Robotics.RobotStudio.Mechatronics;


namespace RS_3DP
{
    /// <summary>
    /// Static helper class with no instance state. Its only shared field, Evalue, is read and
    /// overwritten by both target writers when the process type is "Dispense lean", and nothing in
    /// this class resets it between runs.
    /// </summary>
    class WriteRAPIDmodules
    {
        //Export info
        public static double Evalue;

        /// <summary>
        /// Writes T_ROB1_EXPORTS_LIST_3DP.mod into the 3DP_RAPID output folder. It holds a RAPID
        /// string array with one entry per subfolder of the 3DP_EXPORT folder, followed by the
        /// number of real entries. It returns without writing if the active task is not on a
        /// controller or a folder lookup fails. Any exception is logged as an error instead of
        /// being thrown.
        /// </summary>
        public static void WriteExportsModule()
        {
            // The RAPID array is declared with exactly this many elements. The name list and
            // PrintsCount are both clamped to it, so folders beyond the twentieth are left out.
            int intMaxExportsPath = 20; //limit up to 20 export paths
            try
            {
                //Create the exports list module file in the program RAPID folder. A list with export paths.
                Station act3Dpsolution = Station.ActiveStation;
                // The output belongs to a controller task. A station whose active task is not
                // under an RsIrc5Controller gets no file.
                if (!(act3Dpsolution.ActiveTask.Parent is RsIrc5Controller)) return;	//only accept if active task is controller task

                string strActRAPIDtargetPath;
                // When GetfolderPath reports false, the method stops before any file is opened.
                if (!ExportTools.GetfolderPath(Main3DP.OutDataFolderName, "3DP_RAPID", out strActRAPIDtargetPath)) return;
                // Counts the entries written, starting at 1. After the name loop, i - 1 equals the
                // number of real names, and the padding loop starts from that index.
                int i = 1;
                string strExportFolderPath;
                if (!ExportTools.GetfolderPath(Main3DP.OutDataFolderName, "3DP_EXPORT", out strExportFolderPath)) return;
                // GetDirectories returns full paths that begin with strExportFolderPath. The
                // prefix is stripped again when each name is written.
                string[] strSubFolders = Directory.GetDirectories(strExportFolderPath);

                // Opened with append set to false, so any existing list file is replaced rather
                // than extended.
                using (StreamWriter actSW = new StreamWriter(strActRAPIDtargetPath + "//T_ROB1_EXPORTS_LIST_3DP.mod", false))
                {
                    actSW.WriteLine("MODULE T_ROB1_EXPORTS_LIST_3DP");
                    actSW.WriteLine("!****************************************************************************");
                    actSW.WriteLine("!*");

                    FileVersionInfo act3DPsource = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                    actSW.WriteLine(String.Format("!*** Generated {0} by RobotStudio 3DP Add-In version {1}.", DateTime.Now, act3DPsource.FileVersion));
                    actSW.WriteLine("!*");
                    actSW.WriteLine(String.Format("!*(c)Copyright {0} Examplesoft", DateTime.Now.Year));
                    actSW.WriteLine("!*");
                    actSW.WriteLine("!*Any unauthorized use, reproduction, distribution,");
                    actSW.WriteLine("!*or disclosure to third parties is strictly forbidden.");
                    actSW.WriteLine("!*Examplesoft reserves all rights regarding Intellectual Property Rights");
                    actSW.WriteLine("!*");
                    actSW.WriteLine("!****************************************************************************");

                    // The tripled braces escape the format braces. With the limit of 20, this
                    // writes "PERS string Prints{20}:=[" and leaves the array open for the entries
                    // below.
                    actSW.WriteLine(String.Format("PERS string Prints{{{0}}}:=[", intMaxExportsPath));
                    int ExportFoldersCount = strSubFolders.Length;
                    // Clamps the loop so that a folder with more than 20 subfolders cannot write
                    // more elements than the array declares.
                    if (ExportFoldersCount > intMaxExportsPath) ExportFoldersCount = intMaxExportsPath;

                    for (int j = 0; j < ExportFoldersCount; j++)
                    {
                        // Only index 19, the last slot, gets the closing "];". Every earlier entry
                        // ends with a comma. With fewer than 20 folders this branch is never
                        // reached, and the padding loop closes the array instead.
                        if (j < intMaxExportsPath - 1)
                        {
                            // Cuts the parent path and one separator off the full path, leaving
                            // the bare folder name. For example, "D:\Out\3DP_EXPORT\part1" under
                            // "D:\Out\3DP_EXPORT" becomes "part1" in quotes.
                            actSW.WriteLine("\"" + strSubFolders[j].Substring(strExportFolderPath.Length + 1) + "\",");
                        }
                        else
                        {
                            actSW.WriteLine("\"" + strSubFolders[j].Substring(strExportFolderPath.Length + 1) + "\"];");
                        }
                        i++;
                    }
                    // Fills the remaining slots with a one-space string so the literal always has
                    // exactly 20 elements. With 3 folders, i is 4, so j runs from 3 to 19: sixteen
                    // entries with a comma and a final one with "];". With no folders, all 20
                    // slots are blank.
                    if (i - 1 < intMaxExportsPath)
                    {
                        for (int j = i - 1; j < intMaxExportsPath; j++)
                        {
                            if (j < intMaxExportsPath - 1)
                            {
                                actSW.WriteLine("\" \",");
                            }
                            else
                            {
                                actSW.WriteLine("\" \"];");
                            }
                            i++;
                        }
                    }
                    actSW.WriteLine(" ");

                    // Recomputes the same clamped count as the name loop. PrintsCount tells the
                    // RAPID side how many leading entries of Prints are real names rather than
                    // blank padding.
                    int ExportFolderCount = strSubFolders.Length;
                    if (ExportFolderCount > intMaxExportsPath) ExportFolderCount = intMaxExportsPath;
                    actSW.WriteLine(String.Format("PERS num PrintsCount:={0};", ExportFolderCount));
                    actSW.WriteLine("ENDMODULE");
                }
            }
            catch (Exception e)
            {
                // Folder or file errors end up here as a log entry, so the caller never sees a
                // failure.
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
            }

        }


        /// <summary>
        /// Starts a target-array module: the MODULE line, a comment banner with the G-code file
        /// name, a field-syntax note, and the opening of a persistent array sized intArrayLength,
        /// left open for element lines. Versions below 1.06 declare a cfidata array named
        /// cfiDynLoad; 1.06 and above declare cfidata_2 named cfiDynLoad_2. The caller must then
        /// use the matching element writer (WriteCFIdata or WriteCFIdata_2), whose tail assigns
        /// that same array name. It must also pass the same length as intMaxPathLength, because the
        /// element writers always emit exactly that many elements.
        /// </summary>
        public static void WriteModuleHeaderCfidata(StreamWriter actSW, string strFileName, string strModuleName, int intArrayLength, double version3DP)
        {
            actSW.WriteLine("MODULE " + strModuleName);
            actSW.WriteLine("!**********************************************************************************************************************************************************************************************************************");
            actSW.WriteLine("!*");

            // The version printed in the banner is the file version of the assembly running this
            // code.
            FileVersionInfo act3DPsource = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            actSW.WriteLine(String.Format("!*** Generated {0} by RobotStudio 3DP Add-In version {1}.", DateTime.Now, act3DPsource.FileVersion));
            actSW.WriteLine("!*** G-code file: " + strFileName);
            actSW.WriteLine("!*");
            actSW.WriteLine(String.Format("!*(c)Copyright {0} Examplesoft", DateTime.Now.Year));
            actSW.WriteLine("!*");
            actSW.WriteLine("!*Any unauthorized use, reproduction, distribution,");
            actSW.WriteLine("!*or disclosure to third parties is strictly forbidden.");
            actSW.WriteLine("!*Examplesoft reserves all rights regarding Intellectual Property Rights");
            actSW.WriteLine("!*");
            // The syntax note describes the fields in the order each element writer emits them.
            // The newer layout adds the fan number and speed and two trailing fields.
            if (version3DP < 1.06)
            {
                actSW.WriteLine("!***cfidata syntax: target(robtarget), Advanced Robot Motion mode(num), TCP speed(num), Process(num)(0 = no change, 1 = Process On, 2 = Process Off), Active layer(num), Extrusion length(num), Zeroing extruder(bool)");
            }
            else
            {
                actSW.WriteLine("!***cfidata syntax: target(robtarget), Advanced Robot Motion mode(num), TCP speed(num), Process(num)(0 = no change, 1 = Process On, 2 = Process Off), Active layer(num), Extrusion length(num), Fan No.(num), Fan Speed(num), Zeroing extruder(bool), not in use(bool), not in use(num)");
            }
            actSW.WriteLine("!*");
            actSW.WriteLine("!**********************************************************************************************************************************************************************************************************************");
            // Numbers are formatted with an explicitly named English culture here and throughout,
            // rather than the PC's current culture.
            string strIntArrayLength = intArrayLength.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
            if (version3DP < 1.06)
            {
                actSW.WriteLine("PERS cfidata cfiDynLoad{" + strIntArrayLength + "}:=[");
            }
            else
            {
                actSW.WriteLine("PERS cfidata_2 cfiDynLoad_2{" + strIntArrayLength + "}:=[");
            }
        }

        /// <summary>
        /// Writes one cfidata element for a target as a single line. The fields are a robtarget
        /// (position in millimetres, quaternion, zero configuration, six external axes), then the
        /// motion mode number, TCP speed, process code, layer, extruder value and zeroing flag. It
        /// returns false without writing if a value is NaN, and logs and returns false on any
        /// exception. When bLast is set, it pads the array to intMaxPathLength, writes the module
        /// tail and closes actSW, so the caller must write nothing more to that writer.
        /// </summary>
        public static bool WriteCFIdata(Data3DP dataActTarget, Data3DPprocess dataProcess, Data3DPextruderAxis dataExtruder, Matrix4 matActTarget, StreamWriter actSW, int intActLength, int intMaxPathLength, bool bFirst, bool bLast)
        {
            try
            {
                string strActTargetCFI;

                double dTemp;

                //start with target position
                dTemp = matActTarget.t.x;
                // Returning here writes nothing for this target. If this was the last target, the
                // padding and the ENDMODULE tail are not written either.
                if (double.IsNaN(dTemp)) return false;
                // Scales the translation by 1000 and keeps five decimals. For example,
                // 0.1234567891 becomes 123.45679.
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetX = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                // Only the first element starts without a comma. Every later element, including
                // padding copies, begins with " ,", so the separators sit at the start of each
                // line.
                if (bFirst)
                {
                    strActTargetX = " [[[" + strActTargetX + ",";
                }
                else
                {
                    strActTargetX = " ,[[[" + strActTargetX + ",";
                }

                dTemp = matActTarget.t.y;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetY = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetY = strActTargetY + ",";

                dTemp = matActTarget.t.z;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetZ = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetZ = strActTargetZ + "],";

                // Quaternion components are unitless and are rounded to eight decimals without
                // scaling.
                dTemp = matActTarget.Quaternion.q1;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ1 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ1 = "[" + strActTargetQ1 + ",";

                dTemp = matActTarget.Quaternion.q2;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ2 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ2 = strActTargetQ2 + ",";

                dTemp = matActTarget.Quaternion.q3;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ3 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ3 = strActTargetQ3 + ",";

                dTemp = matActTarget.Quaternion.q4;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ4 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ4 = strActTargetQ4 + "],";

                // The configuration data is always written as [0,0,0,0], whatever the target
                // matrix holds.
                string strSCrack = "[0,";
                string strSRev = "0,";
                string strRConf = "0,";
                string strSConf = "0],";

                double[] dActExtAxes = dataActTarget.ExtAxes;
                // Exactly six external-axis values are checked and written. An ExtAxes array
                // shorter than six throws when indexed, which the catch turns into a false return.
                for (int i = 0; i < 6; i++)
                {
                    if (double.IsNaN(dActExtAxes[i])) return false;
                }

                // External-axis values are rounded to two decimals and written without unit
                // conversion.
                string strEAxis1 = Math.Round(dActExtAxes[0], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis1 = "[" + strEAxis1 + ",";
                string strEAxis2 = Math.Round(dActExtAxes[1], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis2 = strEAxis2 + ",";
                string strEAxis3 = Math.Round(dActExtAxes[2], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis3 = strEAxis3 + ",";
                string strEAxis4 = Math.Round(dActExtAxes[3], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis4 = strEAxis4 + ",";
                string strEAxis5 = Math.Round(dActExtAxes[4], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis5 = strEAxis5 + ",";
                string strEAxis6 = Math.Round(dActExtAxes[5], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis6 = strEAxis6 + "]],";

                // Stays 0 when DynamicSpeed is off, which the floor below then turns into 1.
                double dTCPspeed = 0;

                if (dataProcess.DynamicSpeed)
                {
                    if (dataProcess.SpeedFromGcode)
                    {
                        //if speed should be adopted from a Gcode M220 command
                        dTCPspeed = dataActTarget.Speed / 60;
                        if (double.IsNaN(dTCPspeed)) return false;
                    }
                    else
                    {
                        dTCPspeed = dataProcess.MaxTCPspeed;
                        if (double.IsNaN(dTCPspeed)) return false;

                        // Time for the whole layer at the maximum speed. For example, LayerLength
                        // 600 at MaxTCPspeed 50 gives 12. A zero length with zero speed gives NaN
                        // and drops the target, while a zero speed with a non-zero length gives
                        // infinity and is kept.
                        double dTest = dataActTarget.LayerLength / dTCPspeed;
                        if (double.IsNaN(dTest)) return false;

                        //drop speed to meet min layer time setting
                        if (dTest < dataProcess.MinLayerTime)
                        {
                            // Slows down so the layer takes at least MinLayerTime. Continuing the
                            // example with MinLayerTime 20, the speed becomes 600 / 20 = 30.0.
                            // Math.Round here rounds midpoints to the even digit.
                            dTCPspeed = Math.Round((dataActTarget.LayerLength / dataProcess.MinLayerTime), 1);    //round to 0.1th
                        }

                        //reduce speed for first layer
                        if (dataActTarget.Layer < 2)
                        {
                            // FirstLayerSpeed is a percentage applied to layers 0 and 1. For
                            // example, 30 at 50 percent gives 15, which the next check then raises
                            // to MinTCPspeed if that is higher.
                            dTCPspeed = dTCPspeed * dataProcess.FirstLayerSpeed / 100;
                        }

                        //limit to min setting
                        if (dTCPspeed < dataProcess.MinTCPspeed) dTCPspeed = dataProcess.MinTCPspeed;
                    }
                }

                //speed has to be higher than 0
                if (dTCPspeed < 1)
                {
                    // This floor applies on every branch, including G-code speed and DynamicSpeed
                    // off, so the written speed is never below 1.
                    dTCPspeed = 1;
                }

                //positions - process - layers
                string strProcess = System.Convert.ToString(dataActTarget.Process, CultureInfo.CreateSpecificCulture("en-EN")); strProcess = strProcess + ",";
                // Process and layer go into the line verbatim, each with a trailing comma as a
                // field separator.
                string strLayer = System.Convert.ToString(dataActTarget.Layer, CultureInfo.CreateSpecificCulture("en-EN")); strLayer = strLayer + ",";

                // ExtrusionLength is the inc extrusion since last dispense, not nessecarily the dispense command *consequence with macro end dispense*
                double dExtrudPosition = dataActTarget.ExtruderPos;

                if (dataProcess.ProcessType == "Dispense lean")
                {
                    // For "Dispense lean", the value written is the extrusion added since the
                    // previous target, not ExtruderPos. For example, with Evalue 10.5 and
                    // ExtrusionLength 12.75 it writes 2.25. Negative and zero differences become
                    // 0, and values above 8388608 are cut to 8388608.
                    dExtrudPosition = Math.Round((dataActTarget.ExtrusionLength - Evalue), 2);

                    // Ignore if 0
                    if (dExtrudPosition <= 0)
                    {
                        dExtrudPosition = 0;
                    }
                    else if (dExtrudPosition > 8388608)
                    {
                        dExtrudPosition = 8388608;
                    }

                    // Updated even when the difference was clamped, so the next target measures
                    // from this target's actual length. Other process types neither read nor
                    // update Evalue.
                    Evalue = dataActTarget.ExtrusionLength;
                }

                // Outside "Dispense lean" the extruder position is written unrounded.
                string strExtrudPosition = dExtrudPosition.ToString(CultureInfo.CreateSpecificCulture("en-EN")); strExtrudPosition = strExtrudPosition + ",";

                string strZeroing = dataActTarget.Zeroing.ToString();
                // The array is closed on this element only when the last target exactly fills it.
                // Otherwise the padding below closes it.
                if (bLast && intActLength == intMaxPathLength)
                {
                    strZeroing = strZeroing + "]];";
                }
                else
                {
                    strZeroing = strZeroing + "]";
                }

                //Advanced Robot Motion mode
                int iArmMode = 1;
                // Unknown or empty MotionMode strings fall through and keep mode 1.
                switch (dataProcess.MotionMode)
                {
                    case "OPTIMAL_CYCLE_TIME_MODE": iArmMode = 1;
                        break;
                    case "LOW_SPEED_ACCURACY_MODE": iArmMode = 2;
                        break;
                    case "LOW_SPEED_STIFF_MODE": iArmMode = 3;
                        break;
                    case "ACCURACY_MODE": iArmMode = 4;
                        break;
                    case "MPM_USER_MODE_1": iArmMode = 5;
                        break;
                    case "MPM_USER_MODE_2": iArmMode = 6;
                        break;
                    case "MPM_USER_MODE_3": iArmMode = 7;
                        break;
                    case "MPM_USER_MODE_4": iArmMode = 8;
                        break;
                };

                //write CFI data target
                strActTargetCFI = strActTargetX + strActTargetY + strActTargetZ + strActTargetQ1 + strActTargetQ2 + strActTargetQ3 + strActTargetQ4
                                    + strSCrack + strSRev + strRConf + strSConf + strEAxis1 + strEAxis2 + strEAxis3 + strEAxis4 + strEAxis5 + strEAxis6
                                    + iArmMode.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + "," + dTCPspeed.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + "," + strProcess + strLayer + strExtrudPosition + strZeroing;
                // Writes the element, or on a last target the first copy of it.
                actSW.WriteLine(strActTargetCFI);

                //if last target, needs to be added as much as needed for 'safety', until array is fully filled
                if (bLast)
                {
                    // Repeats the last element until the array is full. With intMaxPathLength 10
                    // and intActLength 7, i runs from 1 to 3: two plain copies and a third ending
                    // in "];", giving 10 elements in all.
                    if (intActLength < intMaxPathLength)
                    {
                        for (int i = 1; i < intMaxPathLength - (intActLength - 1); i++)
                        {
                            if (i < (intMaxPathLength - intActLength))
                            {
                                actSW.WriteLine(strActTargetCFI);
                            }
                            else
                            {
                                actSW.WriteLine(strActTargetCFI + "];");
                            }
                        }
                    }

                    //add tail
                    actSW.WriteLine(" ");
                    // The tail assigns the filled array to cfiDyn, which this module does not
                    // declare.
                    actSW.WriteLine("PROC DefineDynLoadData1()");
                    actSW.WriteLine("    cfiDyn:=cfiDynLoad;");
                    actSW.WriteLine("ENDPROC");
                    actSW.WriteLine("ENDMODULE");

                    // The writer is closed here even though the caller created it. Any later write
                    // to it by the caller throws.
                    actSW.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                // Logged without an explicit severity, unlike the error in WriteExportsModule.
                Logger.AddMessage(new LogMessage(e.Message));
                return false;
            }

        }

        /// <summary>
        /// Writes one cfidata_2 element with the same robtarget, NaN checks, speed rules and
        /// "Dispense lean" extrusion logic as WriteCFIdata. The numeric fields are joined with
        /// commas at the end instead of carrying their own separators. It adds the fan number and
        /// speed as a pair, a boolean that is always false, and UserEvent. On the last target it
        /// pads the array and writes a tail that assigns cfiDyn_2, matching the cfiDynLoad_2 array
        /// from the header.
        /// </summary>
        public static bool WriteCFIdata_2(Data3DP dataActTarget, Data3DPprocess dataProcess, Data3DPextruderAxis dataExtruder, Matrix4 matActTarget, StreamWriter actSW, int intActLength, int intMaxPathLength, bool bFirst, bool bLast)
        {
            try
            {
                string strActTargetCFI;

                double dTemp;

                //start with target position
                dTemp = matActTarget.t.x;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetX = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                if (bFirst)
                {
                    strActTargetX = " [[[" + strActTargetX + ",";
                }
                else
                {
                    strActTargetX = " ,[[[" + strActTargetX + ",";
                }

                dTemp = matActTarget.t.y;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetY = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetY = strActTargetY + ",";

                dTemp = matActTarget.t.z;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp * 1000, 5);
                string strActTargetZ = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetZ = strActTargetZ + "],";

                dTemp = matActTarget.Quaternion.q1;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ1 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ1 = "[" + strActTargetQ1 + ",";

                dTemp = matActTarget.Quaternion.q2;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ2 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ2 = strActTargetQ2 + ",";

                dTemp = matActTarget.Quaternion.q3;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ3 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ3 = strActTargetQ3 + ",";

                dTemp = matActTarget.Quaternion.q4;
                if (double.IsNaN(dTemp)) return false;
                dTemp = Math.Round(dTemp, 8);
                string strActTargetQ4 = dTemp.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strActTargetQ4 = strActTargetQ4 + "],";

                string strSCrack = "[0,";
                string strSRev = "0,";
                string strRConf = "0,";
                string strSConf = "0],";

                double[] dActExtAxes = dataActTarget.ExtAxes;
                for (int i = 0; i < 6; i++)
                {
                    if (double.IsNaN(dActExtAxes[i])) return false;
                }

                string strEAxis1 = Math.Round(dActExtAxes[0], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis1 = "[" + strEAxis1 + ",";
                string strEAxis2 = Math.Round(dActExtAxes[1], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis2 = strEAxis2 + ",";
                string strEAxis3 = Math.Round(dActExtAxes[2], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis3 = strEAxis3 + ",";
                string strEAxis4 = Math.Round(dActExtAxes[3], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis4 = strEAxis4 + ",";
                string strEAxis5 = Math.Round(dActExtAxes[4], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                strEAxis5 = strEAxis5 + ",";
                string strEAxis6 = Math.Round(dActExtAxes[5], 2).ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                // Unlike WriteCFIdata, the robtarget closes with "]]" and no comma, because the
                // join below inserts the separators.
                strEAxis6 = strEAxis6 + "]]";

                // Holds the complete robtarget text for this target, so the remaining fields can
                // be appended with explicit commas.
                string strTargetCFI = strActTargetX + strActTargetY + strActTargetZ + strActTargetQ1 + strActTargetQ2 + strActTargetQ3 + strActTargetQ4
                    + strSCrack + strSRev + strRConf + strSConf + strEAxis1 + strEAxis2 + strEAxis3 + strEAxis4 + strEAxis5 + strEAxis6;

                // Never set to true, so the output always has False in this field.
                bool bGenChampAdaptive = false;
                double dTCPspeed = 0;

                if (dataProcess.DynamicSpeed)
                {
                    if (dataProcess.SpeedFromGcode)
                    {
                        //if speed should be adopted from a Gcode M220 command
                        dTCPspeed = dataActTarget.Speed / 60;
                        if (double.IsNaN(dTCPspeed)) return false;
                    }
                    else
                    {
                        dTCPspeed = dataProcess.MaxTCPspeed;
                        if (double.IsNaN(dTCPspeed)) return false;

                        double dTest = dataActTarget.LayerLength / dTCPspeed;
                        if (double.IsNaN(dTest)) return false;

                        //drop speed to meet min layer time setting
                        if (dTest < dataProcess.MinLayerTime)
                        {
                            // Same layer-time rule as in WriteCFIdata. For example, a 600 mm layer
                            // with MinLayerTime 20 gives 30.0.
                            dTCPspeed = Math.Round((dataActTarget.LayerLength / dataProcess.MinLayerTime), 1); //round to 0.1th
                        }

                        //reduce speed for first layer
                        if (dataActTarget.Layer < 2)
                        {
                            dTCPspeed = dTCPspeed * dataProcess.FirstLayerSpeed / 100;
                        }

                        //limit to min setting
                        if (dTCPspeed < dataProcess.MinTCPspeed) dTCPspeed = dataProcess.MinTCPspeed;
                    }
                }

                //speed has to be higher than 0
                if (dTCPspeed < 1)
                {
                    dTCPspeed = 1;
                }

                //positions - process - layers
                string strProcess = System.Convert.ToString(dataActTarget.Process, CultureInfo.CreateSpecificCulture("en-EN"));
                string strLayer = System.Convert.ToString(dataActTarget.Layer, CultureInfo.CreateSpecificCulture("en-EN"));

                // ExtrusionLength is the inc extrusion since last dispense, not nessecarily the dispense command *consequence with macro end dispense*
                double dExtrudPosition = dataActTarget.ExtruderPos;

                if (dataProcess.ProcessType == "Dispense lean")
                {
                    // Same running-difference rule as in WriteCFIdata, sharing the one Evalue
                    // field. Mixing calls to both writers in one path would therefore measure from
                    // whichever wrote last.
                    dExtrudPosition = Math.Round((dataActTarget.ExtrusionLength - Evalue), 2);

                    // Ignore if 0
                    if (dExtrudPosition <= 0)
                    {
                        dExtrudPosition = 0;
                    }
                    else if (dExtrudPosition > 8388608)
                    {
                        dExtrudPosition = 8388608;
                    }

                    Evalue = dataActTarget.ExtrusionLength;
                }

                string strExtrudPosition = dExtrudPosition.ToString(CultureInfo.CreateSpecificCulture("en-EN"));

                string strZeroing = dataActTarget.Zeroing.ToString();

                //Advanced Robot Motion mode
                int iArmMode = 1;
                switch (dataProcess.MotionMode)
                {
                    case "OPTIMAL_CYCLE_TIME_MODE": iArmMode = 1;
                        break;
                    case "LOW_SPEED_ACCURACY_MODE": iArmMode = 2;
                        break;
                    case "LOW_SPEED_STIFF_MODE": iArmMode = 3;
                        break;
                    case "ACCURACY_MODE": iArmMode = 4;
                        break;
                    case "MPM_USER_MODE_1": iArmMode = 5;
                        break;
                    case "MPM_USER_MODE_2": iArmMode = 6;
                        break;
                    case "MPM_USER_MODE_3": iArmMode = 7;
                        break;
                    case "MPM_USER_MODE_4": iArmMode = 8;
                        break;
                };

                // Fan No. and Speed
                int intFanNo = 0;
                int intFanSpeed = 0;
                // FanNo[0] acts as the flag that any fan command is present. The loop then takes
                // the lowest set index from 1 to 13 and the speed stored at that same index. For
                // example, FanNo[0] and FanNo[3] set gives [3,FanSpeed[3]]. With the flag unset,
                // or no index set, the pair stays [0,0].
                if (dataActTarget.FanNo[0])
                {
                    for (int i = 1; i < 14; i++) // Return first command fan data
                    {
                        if (dataActTarget.FanNo[i])
                        {
                            intFanNo = i;
                            intFanSpeed = dataActTarget.FanSpeed[i];
                            break;
                        }
                    }
                }
                string strFans = $"[{intFanNo},{intFanSpeed}]";
                string strZeroingOrArrayEnd;
                // Chooses whether this element also closes the array, by the same rule as
                // WriteCFIdata.
                if (bLast && intActLength == intMaxPathLength)
                {
                    strZeroingOrArrayEnd = "]];";
                }
                else
                {
                    strZeroingOrArrayEnd = "]";
                }

                //write CFI data target
                strActTargetCFI = strTargetCFI + "," + iArmMode.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + "," + dTCPspeed.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + "," + strProcess + "," + strLayer + "," + strExtrudPosition + "," + strFans + "," + strZeroing + "," + bGenChampAdaptive.ToString() + "," + dataActTarget.UserEvent.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + strZeroingOrArrayEnd;
                // Writes the element, or on a last target the first copy of it before padding.
                actSW.WriteLine(strActTargetCFI);

                //if last target, needs to be added as much as needed for 'safety', until array is fully filled
                if (bLast)
                {
                    if (intActLength < intMaxPathLength)
                    {
                        // Pads with copies of the last element until the array is full. For
                        // example, 10 slots with 7 written gives three copies, the last ending in
                        // "];".
                        for (int i = 1; i < intMaxPathLength - (intActLength - 1); i++)
                        {
                            if (i < (intMaxPathLength - intActLength))
                            {
                                actSW.WriteLine(strActTargetCFI);
                            }
                            else
                            {
                                actSW.WriteLine(strActTargetCFI + "];");
                            }
                        }
                    }

                    //add tail
                    actSW.WriteLine(" ");
                    actSW.WriteLine("PROC DefineDynLoadData1()");
                    actSW.WriteLine("    cfiDyn_2:=cfiDynLoad_2;");
                    actSW.WriteLine("ENDPROC");
                    actSW.WriteLine("ENDMODULE");

                    // As in WriteCFIdata, the caller's writer is closed here and cannot be used
                    // again.
                    actSW.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message));
                return false;
            }

        }

        /// <summary>
        /// Writes _T_ROB_load_me.mod into the output folder. The module declares GUI persistents,
        /// optional fan and print-bed setpoint tables, and a main3DP procedure that loads process
        /// settings, waits for task sync and calls one execute procedure. The lead instruction is
        /// chosen by scanning the active process template. Exceptions are not caught here and reach
        /// the caller.
        /// </summary>
        public static void WriteMainModule3DP(int intArrayLength, int intModulesCount, int intTargetsCount, int intTotalLayers, string strModuleName, string strFileName, string strSuffix, string strPath, Data3DPprocess dataProcess, Data3DPextruderAxis dataExtruder, double version3DP, int intCalibPoints)
        {
            Station act3Dpsolution = Station.ActiveStation;
            // The station's active task supplies the process definition, tool and work object used
            // throughout the module.
            RsProcessDefinition rsActPD = act3Dpsolution.ActiveTask.ActiveProcessDefinition;

            // Settings for each process
            string bead3DP = "bead1";
            // The default text values below are written into RAPID as they are, unless a non-empty
            // argument value in the matching instruction template replaces them.
            string initialOnWaitTime = "0";	//initial on wait time of process I/O
            string seam3DP = "seam1";
            string weld3DP = "weld1";
            string weave3DP = "weave1";
            bool bGotWeave = false;
            string track3DP = "track1";
            bool bGotTrack = false;
            RsProcessTemplate rsActPT = rsActPD.ActiveProcessTemplate;

            string strLeadInstructionName = "Move"; // Default

            // Extruder logical axis and mechanical unit name
            int[] extruderLogicalAxes = dataExtruder.MechUnit?.GetLogicalAxis();
            // Stays 0 when no mechanical unit is set. Otherwise it is the entry at JointNumber
            // minus 7; for example, an entry of 8 gives 1.
            int intLogicalAxis = 0;
            if (extruderLogicalAxes != null)
            {
                intLogicalAxis = extruderLogicalAxes[dataExtruder.JointNumber] - 7;
            }
            // Stays "not_defined" without a mechanical unit. This text is written both as a
            // persistent string and, for Extrude, as the IndReset unit argument.
            string strMechUnitName = "not_defined";
            if (dataExtruder.MechUnit != null)
            {
                strMechUnitName = dataExtruder.MechUnit.ToString();
            }

            // Each matching template overwrites strLeadInstructionName, so the last match in child
            // order decides the process. If the template's motion type is not Linear, nothing
            // matches and "Move" remains.
            foreach (object actObject in rsActPT.Children)
            {
                RsInstructionTemplate rsActIT = actObject as RsInstructionTemplate; //must be of type RsInstructionTemplate to accept
                if (rsActIT != null)
                {
                    if (rsActPT.ActiveMotionType == MotionType.Linear)        //only accept if motiontype is Linear
                    {
                        if (rsActIT.Name == "DispL")
                        {
                            strLeadInstructionName = "Disp";

                            // The argument scans start at index 1, so the argument at index 0 is
                            // never examined.
                            for (int i = 1; i < rsActIT.InstructionArguments.Count; i++)
                            {
                                RsInstructionArgument rsActIA = rsActIT.InstructionArguments[i];
                                if (rsActIA.Name == "Bead")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value)) bead3DP = rsActIA.Value;
                                }
                            }
                        }
                        if (rsActIT.Name == "PrintL")
                        {
                            strLeadInstructionName = "Print";

                            for (int i = 1; i < rsActIT.InstructionArguments.Count; i++)
                            {
                                RsInstructionArgument rsActIA = rsActIT.InstructionArguments[i];
                                if (rsActIA.Name == "OnWaitTime")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value)) initialOnWaitTime = rsActIA.Value;
                                }
                            }
                        }
                        if (rsActIT.Name == "ExtrudeL")
                        {
                            strLeadInstructionName = "Extrude";

                            for (int i = 1; i < rsActIT.InstructionArguments.Count; i++)
                            {
                                RsInstructionArgument rsActIA = rsActIT.InstructionArguments[i];
                                if (rsActIA.Name == "Bead")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value)) bead3DP = rsActIA.Value;
                                }
                            }
                        }
                        // Any name starting with "ArcL" selects an arc process. The fifth
                        // character picks the variant: "ArcL1" gives Arc1, "ArcL2" gives Arc2, and
                        // anything else, such as "ArcLX", gives Arc.
                        if (rsActIT.Name.Substring(0, 4) == "ArcL")
                        {
                            if (rsActIT.Name.Length > 4)
                            {
                                switch (rsActIT.Name.Substring(4, 1))
                                {
                                    case "1":                                    
                                            strLeadInstructionName = "Arc1";
                                        break;
                                    case "2":
                                            strLeadInstructionName = "Arc2";
                                        break;
                                    default:
                                            strLeadInstructionName = "Arc";
                                        break;
                                }
                            }
                            else
                            {
                                strLeadInstructionName = "Arc";
                            }

                            for (int i = 1; i < rsActIT.InstructionArguments.Count; i++)
                            {
                                RsInstructionArgument rsActIA = rsActIT.InstructionArguments[i];
                                if (rsActIA.Name == "Seam")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value)) seam3DP = rsActIA.Value;
                                }
                                if (rsActIA.Name == "Weld")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value)) weld3DP = rsActIA.Value;
                                }
                                if (rsActIA.Name == "Weave")
                                {
                                    // The flag records that a real weave value was found. Without
                                    // it, the weave data is set from weaveInit3DP instead of the
                                    // default name.
                                    if (!String.IsNullOrEmpty(rsActIA.Value))
                                    {
                                        weave3DP = rsActIA.Value;
                                        bGotWeave = true;
                                    }
                                }
                                if (rsActIA.Name == "Track")
                                {
                                    if (!String.IsNullOrEmpty(rsActIA.Value))
                                    {
                                        track3DP = rsActIA.Value;
                                        bGotTrack = true;
                                    }
                                }
                            }
                        }
                        // Calibration takes no argument values. Its point count comes from the
                        // intCalibPoints parameter.
                        if (rsActIT.Name == "CalibL")
                        {
                            strLeadInstructionName = "Calibrate";
                        }
                    }
                }
            }

            // Relative path to robot HOME folder
            string strRelativePath = Main3DP.OutDataFolderName;
            // Turns an output folder under the controller system's HOME folder into a relative
            // RAPID path. Six characters are skipped past SystemPath. For example, SystemPath
            // "C:\Sys" and output "C:\Sys\HOME\3DP\Out" give "3DP/Out/", with forward slashes and
            // a trailing slash. An output folder equal to HOME, or a path without "HOME", gives
            // null, which is later written as plain "HOME:/".
            if (strRelativePath.Contains("HOME"))
            {
                var actController = act3Dpsolution.ActiveTask.Parent as RsIrc5Controller; //only accept if active task is controller task
                var homeFolderPath = actController.SystemPath;

                if (strRelativePath.Length > homeFolderPath.Length + 6) //-> it is a subfolder
                {
                    strRelativePath = strRelativePath.Substring(homeFolderPath.Length + 6);

                    var strArray = strRelativePath.Split(Path.DirectorySeparatorChar);
                    strRelativePath = "";
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        strRelativePath = strRelativePath + strArray[i] + "/";
                    }
                }
                else
                {
                    strRelativePath = null;
                }
            }
            else
            {
                strRelativePath = null;
            }

            // Active tool and work object
            string strActTool = act3Dpsolution.ActiveTask.ActiveTool.Name + ";";
            // The semicolon is appended so the tool and work-object names can be written directly
            // as the end of RAPID assignment statements.
            string strActWobj = act3Dpsolution.ActiveTask.ActiveWorkObject.Name + ";";

            using StreamWriter actSW = new StreamWriter(Main3DP.OutDataFolderName + "//_T_ROB_load_me.mod", false);
            // The module name depends on strSuffix, while the file name is always
            // _T_ROB_load_me.mod, so each call replaces the previous file.
            actSW.WriteLine("MODULE T_ROB1_" + strSuffix);
            actSW.WriteLine("!****************************************************************************");
            actSW.WriteLine("!*");
            FileVersionInfo act3DPsource = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            actSW.WriteLine(String.Format("!*** Generated {0} by RobotStudio 3DP Add-In version {1}.", DateTime.Now, act3DPsource.FileVersion));
            actSW.WriteLine("!*** G-code file: " + strFileName);
            actSW.WriteLine("!*");
            actSW.WriteLine(String.Format("!*(c)Copyright {0} Examplesoft", DateTime.Now.Year));
            actSW.WriteLine("!*");
            actSW.WriteLine("!*Any unauthorized use, reproduction, distribution,");
            actSW.WriteLine("!*or disclosure to third parties is strictly forbidden.");
            actSW.WriteLine("!*Examplesoft reserves all rights regarding Intellectual Property Rights");
            actSW.WriteLine("!*");
            actSW.WriteLine("!****************************************************************************");

            // for GUI access, define all persistents

            actSW.WriteLine(" ");
            actSW.WriteLine("!****************************************");
            actSW.WriteLine("!*       GUI related Persistents        *");
            actSW.WriteLine("!****************************************");
            actSW.WriteLine(" ");

            // Records the running assembly's file version in the module as a persistent string.
            actSW.WriteLine($"PERS string st3DP_Version:=\"3DP version {act3DPsource.FileVersion}\";");// Need to have this in main for the Evaluation

            // The extruder rotation-ratio persistent is declared only for Extrude, which is also
            // the only case that assigns it in main3DP.
            if (strLeadInstructionName == "Extrude")
            {
                actSW.WriteLine("PERS num nExtruderRotRatio;");
            }
            actSW.WriteLine("PERS bool bDeleteModules;");

            actSW.WriteLine("PERS num nSpeedMin;");
            actSW.WriteLine("PERS string stSpeedMin;");

            actSW.WriteLine("PERS num nSpeedProgrammed;");
            actSW.WriteLine("PERS string stSpeedProgrammed;");

            actSW.WriteLine(" ");

            if (strLeadInstructionName == "Extrude")
            {
                actSW.WriteLine("!****************************************");
                actSW.WriteLine("!*   Integrated Extruder Supervision    *");
                actSW.WriteLine("!****************************************");
                actSW.WriteLine(" ");
                actSW.WriteLine("PERS string ExtruderMechUnit:=\"" + strMechUnitName + "\";");
                actSW.WriteLine(" ");
            }

            // Builds a constant 15-by-3 table of layer, zone and value rows. Row 1 always comes
            // from list index 0, later rows come from the list while entries remain, and the rest
            // are [0,0,0]. For example, two entries give two rows and thirteen zero rows. Entries
            // past the fifteenth are ignored. This is emitted only when overwriting is on and the
            // export version is above 1.07.
            if (GlobalData.FansSetpoint.Overwrite && version3DP > 1.07)
            {
                actSW.WriteLine("!****************************************");
                actSW.WriteLine("!*   Fans speed Setpoints               *");
                actSW.WriteLine("!****************************************");
                actSW.WriteLine(" ");

                var fansSetpoint = "CONST num nFanLayerSetPoints{15,3}:=[";
                var valuesWithFormat = String.Empty;

                for (int i = 0; i < 15; i++)
                {
                    if (i == 0) // First
                    {
                        valuesWithFormat = String.Format("[{0},{1},{2}]", GlobalData.FansSetpointList[i].Layer, GlobalData.FansSetpointList[i].Zone, GlobalData.FansSetpointList[i].Value);
                    }
                    else if (i < GlobalData.FansSetpointList.Count) // All defined ones
                    {
                        valuesWithFormat += String.Format(",[{0},{1},{2}]", GlobalData.FansSetpointList[i].Layer, GlobalData.FansSetpointList[i].Zone, GlobalData.FansSetpointList[i].Value);
                    }
                    else // All remaining not defined
                    {
                        valuesWithFormat += ",[0,0,0]";
                    }
                }
                actSW.WriteLine(fansSetpoint + valuesWithFormat + "];");
                actSW.WriteLine(" ");
            }

            // Same table layout as the fan setpoints, filled from the print-bed zone list. main3DP
            // copies it into the GUI configuration under the same conditions, except for
            // calibration.
            if (GlobalData.PrintBedSetpoint.Overwrite && version3DP > 1.07)
            {
                actSW.WriteLine("!****************************************");
                actSW.WriteLine("!*   Print Bed Heat Zones Setpoints     *");
                actSW.WriteLine("!****************************************");
                actSW.WriteLine(" ");

                var printBedSetpoint = "CONST num nPrintBedLayerSetPoints{15,3}:=[";
                var valuesWithFormat = String.Empty;

                for (int i = 0; i < 15; i++)
                {
                    if (i == 0) // First
                    {
                        valuesWithFormat = String.Format("[{0},{1},{2}]", GlobalData.PrintBedZonesSetpointList[i].Layer, GlobalData.PrintBedZonesSetpointList[i].Zone, GlobalData.PrintBedZonesSetpointList[i].Value);
                    }
                    else if (i < GlobalData.PrintBedZonesSetpointList.Count) // All defined ones
                    {
                        valuesWithFormat += String.Format(",[{0},{1},{2}]", GlobalData.PrintBedZonesSetpointList[i].Layer, GlobalData.PrintBedZonesSetpointList[i].Zone, GlobalData.PrintBedZonesSetpointList[i].Value);
                    }
                    else // All remaining not defined
                    {
                        valuesWithFormat += ",[0,0,0]";
                    }
                }
                actSW.WriteLine(printBedSetpoint + valuesWithFormat + "];");
                actSW.WriteLine(" ");
            }

            actSW.WriteLine("!*****************************************************************");
            actSW.WriteLine("!** Main Entry for 3D printing with product unique declarations **");
            actSW.WriteLine("!*****************************************************************");
            actSW.WriteLine("PROC main3DP()");

            // main3DP starts by setting the active tool, work object and the totals the RAPID side
            // uses for progress.
            actSW.WriteLine("    t3DPActive:=" + strActTool);
            actSW.WriteLine("    wobj3DPActive:=" + strActWobj);
            actSW.WriteLine("    nTotalTargets:= " + intTargetsCount.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
            actSW.WriteLine("    nTotalLayers:= " + intTotalLayers.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");

            // Exactly one file-path assignment is written per module. Versions up to 1 set
            // FilePath here, and later versions set FilePath3DP after the task sync further down.
            if (version3DP <= 1)
            {
                if (!(strRelativePath is null))
                    actSW.WriteLine($"    FilePath:=\"HOME:/{strRelativePath}\";");
                else
                    actSW.WriteLine("    FilePath:=\"HOME:/\";");
            }

            // Uses the last segment of strPath as the folder name. A strPath ending in a separator
            // gives an empty name.
            var pathFolders = strPath.Split(Path.DirectorySeparatorChar);

            actSW.WriteLine("    stFolderName:= \"" + pathFolders[pathFolders.Length - 1] + "\";");

            //for version 1.04
            actSW.WriteLine("    nModules:=" + intModulesCount.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");

            actSW.WriteLine(" ");
            // These process settings are written as the names or values held in dataProcess, so
            // they must be valid RAPID data for the controller.
            actSW.WriteLine("    v3DPprocess:= " + dataProcess.ProcessSpeed + ";");
            actSW.WriteLine("    nSpeedProgrammed:=v3DPprocess.v_tcp;");
            actSW.WriteLine("    nSpeedMin:=v3DPprocess.v_tcp;");
            actSW.WriteLine("    stSpeedMin:=NumToStr(nSpeedMin,0);");
            actSW.WriteLine("    stSpeedProgrammed:=NumToStr(nSpeedProgrammed,0);");

            actSW.WriteLine("    z3DPprocess:= " + dataProcess.ProcessZone + ";");
            actSW.WriteLine("    z3DPprocessOnOff:= " + dataProcess.ProcessOnOffZone + ";");
            actSW.WriteLine("    v3DPvia:= " + dataProcess.ViaSpeed.ToString() + ";");
            actSW.WriteLine("    z3DPvia:= " + dataProcess.ViaZone + ";");
            // Wipe settings appear from version 1.04. Approach and depart offsets appear from
            // 1.07, multiplied by 1000; for example, 0.005 becomes 5.
            if (version3DP >= 1.04) {
                actSW.WriteLine("    v3DPwipe:= " + dataProcess.WipeSpeed.ToString() + ";");
                actSW.WriteLine("    nWipeDelay:= " + dataProcess.WipeDelay.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
            }
            actSW.WriteLine("    bDynamicSpeed:=" + dataProcess.DynamicSpeed.ToString() + ";");

            actSW.WriteLine("    nLayerHeight:=" + Main3DP.CylHeightTube.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
            actSW.WriteLine("    nExtrusionWidth:=" + Main3DP.CylDiaTube.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
            if (version3DP >= 1.07)
            {
                actSW.WriteLine("    nApproach:=" + (Main3DP.PathTuneSettings.ApproachOffset * 1000).ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                actSW.WriteLine("    nDepart:=" + (Main3DP.PathTuneSettings.DepartOffset * 1000).ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
            }
            // Each lead instruction gets its own nProcess code and settings. The three arc
            // variants write to data with no suffix, _1 or _2 respectively.
            switch (strLeadInstructionName)
            {
                case "Move":
                    actSW.WriteLine("    nProcess:=1;");
                    break;
                case "Arc":
                    actSW.WriteLine("    nProcess:=2;");
                    actSW.WriteLine("    weld3DP:= " + weld3DP + ";");
                    actSW.WriteLine("    seam3DP:= " + seam3DP + ";");
                    if (bGotWeave)
                    {
                        actSW.WriteLine("    weave3DP:= " + weave3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    weave3DP:=weaveInit3DP;");
                    }
                    if (bGotTrack)
                    {
                        actSW.WriteLine("    track3DP:= " + track3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    track3DP:=trackInit3DP;");
                    }
                    break;
                case "Arc1":
                    actSW.WriteLine("    nProcess:=21;");
                    actSW.WriteLine("    weld3DP_1:= " + weld3DP + ";");
                    actSW.WriteLine("    seam3DP_1:= " + seam3DP + ";");
                    if (bGotWeave)
                    {
                        actSW.WriteLine("    weave3DP_1:= " + weave3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    weave3DP_1:=weaveInit3DP;");
                    }
                    if (bGotTrack)
                    {
                        actSW.WriteLine("    track3DP_1:= " + track3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    track3DP_1:=trackInit3DP;");
                    }
                    break;
                case "Arc2":
                    actSW.WriteLine("    nProcess:=22;");
                    actSW.WriteLine("    weld3DP_2:= " + weld3DP + ";");
                    actSW.WriteLine("    seam3DP_2:= " + seam3DP + ";");
                    if (bGotWeave)
                    {
                        actSW.WriteLine("    weave3DP_2:= " + weave3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    weave3DP_2:=weaveInit3DP;");
                    }
                    if (bGotTrack)
                    {
                        actSW.WriteLine("    track3DP_2:= " + track3DP + ";");
                    }
                    else
                    {
                        actSW.WriteLine("    track3DP_2:=trackInit3DP;");
                    }
                    break;
                case "Disp":
                    actSW.WriteLine("    nProcess:=3;");
                    actSW.WriteLine("    bead3DP:= " + bead3DP + ";");
                    if (dataProcess.IgnoreDispOff)
                    {
                        actSW.WriteLine("    bIgnoreDispOff:=TRUE;");
                    }
                    else
                    {
                        actSW.WriteLine("    bIgnoreDispOff:=FALSE;");
                    }
                    break;
                case "Extrude":
                    actSW.WriteLine("    nProcess:=4;");
                    // Extruder rotation values and the logical axis go in for Extrude only.
                    // Dynamic flow needs a version above 1, and the heat-zone setpoints need
                    // version 1.08 or later with overwriting on.
                    actSW.WriteLine("    nExtruderRotRatio:=" + dataExtruder.ExtruderRotation.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                    actSW.WriteLine("    nExtruderRotOn:=" + dataExtruder.ExtruderForward.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                    actSW.WriteLine("    nExtruderRotOff:=" + dataExtruder.ExtruderRewind.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                    actSW.WriteLine("    nLogicalAxis:=" + intLogicalAxis.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                    if (version3DP > 1)
                    {
                        if (dataExtruder.DynamicFlow) {
                            actSW.WriteLine("    bDynamicFlow:=TRUE;");
                        } else {
                            actSW.WriteLine("    bDynamicFlow:=FALSE;");
                        };
                    }
                    if (GlobalData.ExtruderHeatSettings.Overwrite && version3DP > 1.07)
                    {
                        actSW.WriteLine("    SetpointHeatZone1:=" + GlobalData.ExtruderHeatSettings.SetpointHeatZone1.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        actSW.WriteLine("    SetpointHeatZone2:=" + GlobalData.ExtruderHeatSettings.SetpointHeatZone2.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        actSW.WriteLine("    SetpointHeatZone3:=" + GlobalData.ExtruderHeatSettings.SetpointHeatZone3.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        actSW.WriteLine("    SetpointHeatZone4:=" + GlobalData.ExtruderHeatSettings.SetpointHeatZone4.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        actSW.WriteLine("    HeatMaxDeviation:=" + GlobalData.ExtruderHeatSettings.MaxDeviation.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        actSW.WriteLine("    n3DP_EXTRUDER_TimeOut:=" + GlobalData.ExtruderHeatSettings.StandStillTimeOut.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");
                        // The doubled backslashes produce RAPID optional-argument switches, giving
                        // "ExtruderHeat\WaitZone1\WaitZone2\WaitZone3\WaitZone4;".
                        actSW.WriteLine("    ExtruderHeat\\WaitZone1\\WaitZone2\\WaitZone3\\WaitZone4;");
                    }
                    actSW.WriteLine("    !************************************************************************************************");
                    actSW.WriteLine("    !** Extrude factor for position controlled extruder. 1 = no compensation from programmed value **");
                    actSW.WriteLine("    !************************************************************************************************");
                    actSW.WriteLine("    nExtrudeFactor:=1;");
                    break;
                case "Print":
                    actSW.WriteLine("    nProcess:=5;");
                    actSW.WriteLine("    nProcessOnWaitTime:=" + initialOnWaitTime + ";");
                    if (dataProcess.IgnoreDispOff)
                    {
                        actSW.WriteLine("    bIgnoreDispOff:=TRUE;");
                    }
                    else
                    {
                        actSW.WriteLine("    bIgnoreDispOff:=FALSE;");
                    }
                    break;
                case "Calibrate":
                    actSW.WriteLine("    nProcess:=6;");
                    actSW.WriteLine($"    nCalibPoints:={intCalibPoints};");
                    break;
            }


            // Copies the constant fan table row by row into the GUI configuration array, then
            // applies it. Calibration runs skip this even when the table was declared.
            if (GlobalData.FansSetpoint.Overwrite
                && strLeadInstructionName != "Calibrate"
                && version3DP > 1.07)
            {
                actSW.WriteLine("    FanClearList;");
                actSW.WriteLine("    FOR i FROM 1 TO 15 DO");
                //GUIconfig = layers, zone, setpoint value
                actSW.WriteLine("        nFansGUIconfig{ i,1}:= nFanLayerSetPoints{ i,1};");
                actSW.WriteLine("        nFansGUIconfig{ i,2}:= nFanLayerSetPoints{ i,2};");
                actSW.WriteLine("        nFansGUIconfig{ i,3}:= nFanLayerSetPoints{ i,3};");
                actSW.WriteLine("    ENDFOR");
                actSW.WriteLine("    FanLayerSetpoints;");
            }

            if (GlobalData.PrintBedSetpoint.Overwrite 
                && strLeadInstructionName != "Calibrate" 
                && version3DP > 1.07)
            {
                actSW.WriteLine("    nBedTempMaxDeviation:=" + GlobalData.PrintBedSetpoint.MaxDeviation.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + ";");

                actSW.WriteLine("    PrintBedClearList;");
                actSW.WriteLine("    FOR i FROM 1 TO 15 DO");
                //GUIconfig = layers, zone, setpoint value
                actSW.WriteLine("        nBedsGUIconfig{ i,1}:= nPrintBedLayerSetPoints{ i,1};");
                actSW.WriteLine("        nBedsGUIconfig{ i,2}:= nPrintBedLayerSetPoints{ i,2};");
                actSW.WriteLine("        nBedsGUIconfig{ i,3}:= nPrintBedLayerSetPoints{ i,3};");
                actSW.WriteLine("    ENDFOR");
                actSW.WriteLine("    PrintBedLayerSetpoints;");
            }

            actSW.WriteLine(" ");

            // Waits up to one second for the other tasks. On timeout, the ERROR handler at the end
            // of main3DP calls RestartDynload and retries this instruction.
            actSW.WriteLine("    WaitSyncTask syncStartInit, taskAll\\TimeOut:= 1;");

            actSW.WriteLine(" ");
            if (version3DP > 1)
            {
                if (!(strRelativePath is null))
                    actSW.WriteLine($"    FilePath3DP:=\"HOME:/{strRelativePath}\";");
                else
                    actSW.WriteLine("    FilePath3DP:=\"HOME:/\";");
            }
            // The export version is stored on the controller only above 1.05.
            if (version3DP > 1.05)
            {
                actSW.WriteLine("    versionExport3DP:=" + version3DP.ToString(CultureInfo.CreateSpecificCulture("en-EN")) + "; ");
            }
            // Exactly one execute procedure is called, chosen by the same lead instruction as the
            // nProcess code above.
            actSW.WriteLine(" ");

            //process specific program call based on lead instruction type
            switch (strLeadInstructionName)
            {
                case "Move":
                    actSW.WriteLine("    execute3DP_move;");
                    break;
                case "Arc":
                    actSW.WriteLine("    execute3DP_arc;");
                    break;
                case "Arc1":
                    actSW.WriteLine("    execute3DP_arc_1;");
                    break;
                case "Arc2":
                    actSW.WriteLine("    execute3DP_arc_2;");
                    break;
                case "Disp":
                    actSW.WriteLine("    execute3DP_dispense;");
                    break;
                case "Print":
                    actSW.WriteLine("    execute3DP_print;");
                    break;
                case "Extrude":
                    actSW.WriteLine("    execute3DP_extruder;");
                    break;
                case "Calibrate":
                    actSW.WriteLine("    execute3DP_calibrate;");
                    break;
            }

            actSW.WriteLine("ERROR");
            // Only the task-sync timeout is handled. Any other error is not handled here.
            actSW.WriteLine("    IF ERRNO = ERR_WAITSYNCTASK THEN");
            actSW.WriteLine("        RestartDynload;");
            actSW.WriteLine("        RETRY;");
            actSW.WriteLine("    ENDIF");

            actSW.WriteLine("ENDPROC");

            // Zeroing procedure
            if (strLeadInstructionName == "Extrude") // For Extruder process only
            {
                actSW.WriteLine(" ");
                // Emitted only for Extrude. It resets axis 1 of the extruder unit to reference 0
                // in the backward direction, using the same unit name as ExtruderMechUnit.
                actSW.WriteLine("PROC ZeroingExtruder()");
                actSW.WriteLine("IndReset " + strMechUnitName + ",1\\RefNum:= 0\\Bwd;");
                actSW.WriteLine("ENDPROC");
            }

            actSW.WriteLine("ENDMODULE");

            // Closes the file explicitly before the using declaration disposes the writer at
            // method exit.
            actSW.Close();
        }
    }
}
