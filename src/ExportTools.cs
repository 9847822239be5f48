/*
 * Exports a list of 3DP points either as RAPID module files in the active IRC5 controller's
 * HOME/3DP_EXPORT folder, or as robtargets, targets and move instructions inside the active
 * station task. ExportArray checks the input, snapshots the external-axes list and finalizes the
 * point list. It then walks the list in chunks of at most intMaxNoInstructions points, handing
 * each chunk to CreateRAPIDmodules or CreateStationPath. Each of those returns a four-int array:
 * [0] is the index where the next chunk starts, and [3] is a status (1 ok, -1 a target was not
 * written, 0 exception or rejected setup), held in the shared Main3DP._loggerData. File export
 * then writes the main and exports modules, and the axes list is restored. GetfolderPath
 * separately climbs parent directories looking for a named subfolder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;


namespace RS_3DP
{
    class ExportTools
    {
        /// <summary>
        /// Returns false as soon as any character from Path.GetInvalidFileNameChars occurs in
        /// testName. An empty string passes, so callers must check the length themselves.
        /// </summary>
        private static bool IsValidFilename(string testName)
        {
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidChars.Length; i++)
            {
                if (testName.Contains(invalidChars[i].ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Return codes: 0 for an empty list, a missing 3DP_EXPORT folder or an exception; 1 for an
        /// invalid program name or a declined overwrite; 2 once the chunk loop has run, even if a
        /// chunk reported failure.
        /// </summary>
        public static int ExportArray(List<Data3DP> list3DPexport, bool bToFile, int intMaxNoInstructions, Vector3 vecOri, double version3DP, string programFolder)
        {
            // Chunk size: each module or path procedure receives at most this many points.
            int intMaxPathLength = intMaxNoInstructions;
            
            string strDirectory = String.Empty;

            // This returns before the progress bar is created, so no window needs closing on this
            // path.
            if (list3DPexport.Count < 1)
            {
                return 0;
            }

            // One progress unit per point for each external axis plus one. For example, 2 axes and
            // 500 points give a maximum of 1500.
            ProgressBar3DP.ProgressBarMax = (ExternalAxisTools.ExternalAxesList.Count + 1) * list3DPexport.Count;
            ProgressBar3DP.ProgressBarStep = 1000;
            ProgressBar3DP.Label = "Exporting: " + Main3DP.InDataFileName + Main3DP.FileExtension;
            // Created before the try so the finally block closes it on every exit below, including
            // the early returns.
            ProgressBar3DP pgb = new ProgressBar3DP();
            try
            {
                if (list3DPexport.Count > 0)
                {
                    //temp Externa axes
                    List<Data3DPexternalAxis> list3DPextTemp = new List<Data3DPexternalAxis>();
                    // Clones are kept because the finalization and writing steps below work on
                    // ExternalAxesList. The clones are copied back into the list after export.
                    for (int i = 0; i < ExternalAxisTools.ExternalAxesList.Count; i++)
                    {
                        list3DPextTemp.Add(Data3DPexternalAxis.Clone(ExternalAxisTools.ExternalAxesList[i]));
                    }

                    if (bToFile)
                    {
                        // Without an IRC5 controller, strDirectory stays empty, and the folder
                        // paths below are formed from programFolder alone.
                        RsIrc5Controller ApplicationIrc5Controller = Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller;
                        if (ApplicationIrc5Controller != null)
                        {
                            string[] directories = Directory.GetDirectories(Path.Combine(ApplicationIrc5Controller.SystemPath, "HOME"));
                            if (Directory.Exists(Path.Combine(ApplicationIrc5Controller.SystemPath, "HOME", "3DP_EXPORT")))
                            {
                                strDirectory = Path.Combine(ApplicationIrc5Controller.SystemPath, "HOME", "3DP_EXPORT") + Path.DirectorySeparatorChar;
                            }
                            else
                            {
                                MessageBox.Show("3DP_EXPORT folder is missing in system.\n\nExport will be canceled.", "Warning", MessageBoxButtons.OK);
                                return 0;
                            }
                        }
                        // The emptiness test is needed because IsValidFilename accepts an empty
                        // string.
                        if (!IsValidFilename(programFolder) || programFolder.Length < 1)
                        {
                            MessageBox.Show("Print Program name not valid.", "Warning", MessageBoxButtons.OK);
                            return 1;
                        }

                        // An existing program folder is removed with all its contents only after
                        // the user answers Yes. It is then created again empty at the next step.
                        if (Directory.Exists(strDirectory + programFolder))
                        {
                            if (MessageBox.Show("The Print Program \"" + programFolder + "\" exisits in the controller.\n\n Overwrite?", "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                return 1;
                            }
                            else
                            {
                                Directory.Delete(strDirectory + programFolder, true);
                            }
                        }
                        Directory.CreateDirectory(strDirectory + programFolder);
                        // CreateRAPIDmodules writes every .mod file into this folder.
                        Main3DP.OutDataFolderName = strDirectory + programFolder;
                    }

                    int intListCount = 0;
                    int intModCount = 1;

                    // Status 1 lets the chunk loop start. Any chunk that returns 0 or -1 ends the
                    // loop early.
                    Main3DP._loggerData[3] = 1;
                    pgb.Show();

                    List<Data3DP> outList3DP = ExternalAxisTools.FinalizePointList(list3DPexport, ProcessSettings.DataProcess, bToFile);

                    // With dynamic speed, the finalized list is replaced by the result of
                    // ImportTools.LayerLength before chunking.
                    if (ProcessSettings.DataProcess.DynamicSpeed)
                    {
                        outList3DP = ImportTools.LayerLength(outList3DP);
                    }

                    // Shared writer state is reset before the first chunk, so nothing left over
                    // from an earlier export affects this one.
                    ExternalAxisTools.WobjTargetRotType = 0;
                    ExternalAxisTools.FlipRotation = false;
                    WriteRAPIDmodules.Evalue = 0.0;

                    // Example: 2500 points with a chunk size of 1000 give chunks of 1000, 1000 and
                    // 500 in modules 1, 2 and 3. intModCount ends at 4, so intModCount - 1 passes
                    // 3 to the main module writer.
                    while (intListCount < outList3DP.Count && Main3DP._loggerData[3] == 1)
                    {
                        int intNoInstructions = intMaxPathLength;
                        // The last chunk is shortened to the points that remain.
                        if ((outList3DP.Count - intListCount) < intMaxPathLength)
                        {
                            intNoInstructions = outList3DP.Count - intListCount;
                        }

                        if (bToFile)
                        {
                            Main3DP._loggerData = CreateRAPIDmodules(Main3DP.Suffix3DP, outList3DP, intListCount, intNoInstructions, intModCount, intMaxPathLength, version3DP);
                        }
                        else
                        {
                            Main3DP._loggerData = CreateStationPath(Main3DP.Suffix3DP, outList3DP, intListCount, intNoInstructions, intModCount);
                        }     

                        intModCount++;
                        // The next start index comes from the target count returned by the chunk.
                        // After a full chunk this equals the old index plus the chunk length.
                        intListCount = Main3DP._loggerData[0];
                    }

                    // The main and exports modules are written only when the last chunk ended with
                    // a positive status.
                    if (bToFile && Main3DP._loggerData[3] > 0)
                    {
                        // The layer of the final point is passed to the main module as the highest
                        // layer.
                        int intLayerMax = outList3DP[outList3DP.Count - 1].Layer;
                        int intCalibDataState = 0;

                        // A process definition named "Calibrate" also writes a calibration file.
                        // Its returned state is passed on to the main module writer.
                        Data3DPinstructionTemplate iss = new Data3DPinstructionTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition);
                        iss.Valid3DPprocess();

                        // p2p calibration data
                        if (iss.ProcessName == "Calibrate")
                        {
                            intCalibDataState = CalibrationTools.WriteCalibFile(outList3DP);
                        }

                        WriteRAPIDmodules.WriteMainModule3DP(
                            intMaxPathLength,
                            intModCount - 1,
                            outList3DP.Count,
                            intLayerMax,
                            Main3DP.Suffix3DP,
                            Main3DP.InDataFileName + Main3DP.FileExtension,
                            Main3DP.Suffix3DP,
                            Main3DP.OutDataFolderName,
                            ProcessSettings.DataProcess,
                            ExternalAxisTools.ExtruderData,
                            version3DP,
                            intCalibDataState);

                        WriteRAPIDmodules.WriteExportsModule();
                    }
                    // The axes list is restored from the snapshot, again as clones, so later
                    // exports start from the same external-axis setup.
                    ExternalAxisTools.ExternalAxesList.Clear();
                    for (int i = 0; i < list3DPextTemp.Count; i++)
                    {
                        ExternalAxisTools.ExternalAxesList.Add(Data3DPexternalAxis.Clone(list3DPextTemp[i]));
                    }
                }

                // Status 1 logs success and -1 logs failure. Status 0 logs neither here, because
                // the error was already logged where it happened.
                if (Main3DP._loggerData[3] > 0)
                {
                    Logger.AddMessage(new LogMessage("3DP - Export of file \"" + Main3DP.InDataFileName + Main3DP.FileExtension + "\" has finished."));
                }
                if (Main3DP._loggerData[3] == -1)
                {
                    Logger.AddMessage(new LogMessage("3DP - Export of file \"" + Main3DP.InDataFileName + Main3DP.FileExtension + "\" failed.", LogMessageSeverity.Error));
                }
                if (!bToFile)
                {
                    // In station mode, [0] is the index after the last created target, which
                    // equals the number created when export starts at zero.
                    Logger.AddMessage(new LogMessage("3DP - " + Convert.ToString(Main3DP._loggerData[0]) + " targets created."));
                }

                return 2;
            }
            catch (Exception exc)
            {
                Logger.AddMessage(new LogMessage(exc.Message, LogMessageSeverity.Error));
                Logger.AddMessage(new LogMessage("Export Error"));
                return 0;
            }
            finally
            {
                // The cursor is reset and the progress window closed whether the export succeeded,
                // returned early or threw.
                Cursor.Current = Cursors.Default;
                pgb.Close();
            }
        }

        /// <summary>
        /// Writes the points from Index to Index+Length-1 into one file,
        /// Mod_&lt;suffix&gt;_&lt;modCount&gt;.mod. Returns the logger array: [0] is the running
        /// target count, [1] and [2] are always 0, and [3] is 1, -1 or 0.
        /// </summary>
        public static int[] CreateRAPIDmodules(string strSuffix, List<Data3DP> list3DPdata, int Index, int Length, int intModCount, int intMaxPathLength, double version3DP)
        {
            int[] reLogger = new int[4];

            int Speed = 0;
            int Zone = 0;

            // The count starts at Index and is raised before each write. A full chunk therefore
            // returns Index+Length, for example 1000 + 500 = 1500, which is the next chunk's
            // start. A target that fails to write is still counted.
            int intTargetCount = Index;
            bool blEndOfProg = false;
            // Starts as true, so a chunk with no points reports success.
            bool blTargetWritten = true;
            System.IO.StreamWriter FileH = null;

            try
            {
                string strPath = "Path_" + strSuffix + "_" + Convert.ToString(intModCount);
                string strMod = "Mod_" + strSuffix + "_" + Convert.ToString(intModCount);

                // StreamWriter(string) creates the file or overwrites an existing one in
                // OutDataFolderName.
                FileH = new System.IO.StreamWriter(Main3DP.OutDataFolderName + @"//" + strMod + ".mod");

                // write module header
                WriteRAPIDmodules.WriteModuleHeaderCfidata(FileH, Main3DP.InDataFileName + Main3DP.FileExtension, strMod, intMaxPathLength, version3DP);

                for (int ii = Index; ii < Index + Length; ii++)
                {
                    Data3DP d3dp = list3DPdata[ii];

                    // Calculate Target position
                    Vector3 vecTarget = ImportTools.VecPos(d3dp.X, d3dp.Y, d3dp.Z);

                    intTargetCount++;
                    // Calculate matrix from Euler angles
                    Matrix4 matRot = ImportTools.PointCalc(vecTarget,
                                                            d3dp.RX,
                                                            d3dp.RY,
                                                            d3dp.RZ,
                                                            d3dp.OrientVector);

                    //not aligned targets, rotate matrix around wobjTarget base position
                    if (!ExternalAxisTools.AlignedTargetsData.Valid)
                    {
                        matRot = ExternalAxisTools.RotateMatrixCoordWobj(matRot, d3dp);
                    }

                    // The writers are told which point opens the chunk and which one closes it.
                    // With Length 1, the same point is both.
                    bool blStart = false;
                    if (ii == Index)
                    {
                        blStart = true;
                    }

                    if (ii == Index + Length - 1)
                    {
                        blEndOfProg = true;
                    }


                    // Programs older than version 1.06 use the older target writer. All other
                    // versions use WriteCFIdata_2 with the same arguments.
                    if (version3DP < 1.06)
                    {
                        blTargetWritten = WriteRAPIDmodules.WriteCFIdata(
                        d3dp,
                        ProcessSettings.DataProcess,
                        ExternalAxisTools.ExtruderData,
                        matRot,
                        FileH,
                        Length,
                        intMaxPathLength,
                        blStart,
                        blEndOfProg
                        );
                    }
                    else
                    {
                        blTargetWritten = WriteRAPIDmodules.WriteCFIdata_2(
                        d3dp,
                        ProcessSettings.DataProcess,
                        ExternalAxisTools.ExtruderData,
                        matRot,
                        FileH,
                        Length,
                        intMaxPathLength,
                        blStart,
                        blEndOfProg
                        );
                    }


                    // A writer that returns false stops the chunk. The status becomes -1, which
                    // also stops the chunk loop in ExportArray.
                    if (!blTargetWritten)
                        break;

                    ProgressBar3DP.IntProgressBarInc++;
                }

                reLogger[0] = intTargetCount;
                reLogger[1] = Speed;
                reLogger[2] = Zone;
                if (blTargetWritten)
                {
                    reLogger[3] = 1;
                }
                else
                {
                    reLogger[3] = -1;
                }

                return reLogger;
            }
            catch (Exception exc)
            {
                Logger.AddMessage(new LogMessage(exc.Message, LogMessageSeverity.Error));
                // On an exception, [0] stays 0 and the status is 0. The caller's loop ends because
                // the status is no longer 1.
                reLogger[3] = 0;
                return reLogger;
            }
            finally
            {
                // Disposing in finally closes the module file on success, on a break and on an
                // exception alike.
                if (FileH != null)
                    FileH.Dispose();
            }
        }

        /// <summary>
        /// Builds one path procedure in the active task for the points from Index to
        /// Index+Length-1. Each point gets a named robtarget declaration, a target in the active
        /// work object and a move instruction that uses the active process definition, template,
        /// tool and work object.
        /// </summary>
        public static int[] CreateStationPath(string strSuffix, List<Data3DP> list3DPdata, int Index, int Length, int intModCount)
        {
            int[] reLogger = new int[4];
            int Speed = 0;
            int Zone = 0;
            int intTargetCount = Index;

            // These placeholder objects are replaced at once by the task's active tool and work
            // object inside the try.
            RsToolData toolData = new RsToolData();
            RsWorkObject wobjData = new RsWorkObject();

            string path = "Path";
            string module = "Mod";

            try
            {
                Station ast = Station.ActiveStation;
                toolData = (ast.ActiveTask).ActiveTool;
                wobjData = (ast.ActiveTask).ActiveWorkObject;
                RsProcessDefinition apd = (ast.ActiveTask).ActiveProcessDefinition;

                // A missing process definition or template, or a definition named MoveAbs or
                // MoveExt, is rejected with a warning and status 0, so no path is created.
                if (apd == null || apd.ActiveProcessTemplate == null || apd.Name == "MoveAbs" || apd.Name == "MoveExt")
                {
                    Logger.AddMessage(new LogMessage("Path Creation Failed: Make sure a valid Motion Template is selected in the active Instruction Template.", LogMessageSeverity.Warning));
                    reLogger[3] = 0;
                    return reLogger;
                }

                path = "Path_" + strSuffix + "_" + Convert.ToString(intModCount);
                module = "Mod_" + strSuffix + "_" + Convert.ToString(intModCount);

                int intpathnr = 0;
                string pathBase = path;
                // Case-insensitive check for a name clash. On a clash, a growing number is
                // appended and the scan restarts from the first procedure, because i = -1 becomes
                // 0 after the increment. For example, if Path_X_1 and Path_X_11 both exist, the
                // name becomes Path_X_12.
                for (int i = 0; i < ast.ActiveTask.PathProcedures.Count; i++)
                {
                    if (path.Equals(ast.ActiveTask.PathProcedures[i].Name, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        intpathnr++;
                        path = pathBase + Convert.ToString(intpathnr);
                        i = -1;
                    }
                }
                // Keeps the last 32 characters, so the module and chunk numbers at the end of the
                // name are kept.
                if (path.Length > 32)
                {
                    path = path.Substring(path.Length - 32);
                }

                RsPathProcedure rppNew = new RsPathProcedure(path);
                ast.ActiveTask.PathProcedures.Add(rppNew);

                rppNew.ModuleName = module;

                for (int ii = Index; ii < Index + Length; ii++)
                {
                    Data3DP d3dp = list3DPdata[ii];

                    // Calculate Target position
                    Vector3 vecTarget = ImportTools.VecPos(d3dp.X, d3dp.Y, d3dp.Z);

                    intTargetCount++;
                    // Calculate matrix from Euler angles
                    Matrix4 matRot = ImportTools.PointCalc(vecTarget,
                                                            d3dp.RX,
                                                            d3dp.RY,
                                                            d3dp.RZ,
                                                            d3dp.OrientVector);

                    //not aligned targets, rotate matrix around wobjTarget base position
                    if (!ExternalAxisTools.AlignedTargetsData.Valid)
                    {
                        matRot = ExternalAxisTools.RotateMatrixCoordWobj(matRot, d3dp);
                    }

                    // Robot target
                    RsRobTarget targetRob = new RsRobTarget();

                    // A null suffix becomes "Empty" so that the target names can still be formed.
                    if (strSuffix == null)
                        strSuffix = "Empty";

                    String newname = "p" + strSuffix + "_";

                    String strTargetNo = Convert.ToString(intTargetCount);
                    // Characters are trimmed from the front of the prefix so that the prefix plus
                    // the number fit in 30 characters. For example, a 30-character suffix gives a
                    // 32-character prefix "p<suffix>_"; with target number 1500 (4 digits) the
                    // overflow is 6, so 6 characters are cut, leaving 26 + 4 = 30.
                    int intOverLength = newname.Length + strTargetNo.Length;
                    intOverLength = intOverLength - 30;
                    if (intOverLength > 0)
                    {
                        newname = newname.Substring(intOverLength);
                    }
                    newname += strTargetNo;
                    // A second cap keeps at most the last 32 characters if the number alone is
                    // longer than the first trim allows for.
                    if (newname.Length > 32)
                    {
                        newname = newname.Substring(newname.Length - 32);
                    }

                    targetRob.Name = newname;
                    // The computed matrix, rotated or not, sets the target's global frame.
                    targetRob.Frame.GlobalMatrix = matRot;
                    targetRob.ModuleName = module;
                    ast.ActiveTask.DataDeclarations.Add(targetRob);

                    // Robtarget
                    RsTarget tarData = new RsTarget(wobjData, targetRob);

                    // Up to six external-axis values are copied into Eax_a to Eax_f, each rounded
                    // to 2 decimals. Any values past the sixth are ignored.
                    ExternalAxisValues eav = new ExternalAxisValues();
                    double[] d = d3dp.ExtAxes;
                    for (int i = 0; i < d.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    eav.Eax_a = Math.Round(d[0], 2);
                                    break;
                                }
                            case 1:
                                {
                                    eav.Eax_b = Math.Round(d[1], 2);
                                    break;
                                }
                            case 2:
                                {
                                    eav.Eax_c = Math.Round(d[2], 2);
                                    break;
                                }
                            case 3:
                                {
                                    eav.Eax_d = Math.Round(d[3], 2);
                                    break;
                                }
                            case 4:
                                {
                                    eav.Eax_e = Math.Round(d[4], 2);
                                    break;
                                }
                            case 5:
                                {
                                    eav.Eax_f = Math.Round(d[5], 2);
                                    break;
                                }
                        }
                    }
                    tarData.RobTarget.SetExternalAxes(eav, false);

                    ast.ActiveTask.Targets.Add(tarData);

                    // Instruction
                    // Create the move instruction.
                    string sProcName = ast.ActiveTask.ActiveProcessDefinition.Name;
                    string sTemplateName = ast.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate.Name;
                    MotionType motionType = apd.ActiveProcessTemplate.ActiveMotionType;
                    RsMoveInstruction mi = new RsMoveInstruction(ast.ActiveTask, sProcName, sTemplateName, motionType, wobjData.Name, targetRob.Name, toolData.Name);

                    // Add the move instruction to the path.
                    rppNew.Instructions.Add(mi);
                    ProgressBar3DP.IntProgressBarInc++;
                }


                reLogger[0] = intTargetCount;
                reLogger[1] = Speed;
                reLogger[2] = Zone;
                // Status 1 is returned whenever no exception occurred. Unlike the file writer,
                // this method has no per-target failure case.
                reLogger[3] = 1;

                return reLogger;
            }
            catch (Exception exc)
            {
                Logger.AddMessage(new LogMessage(exc.Message, LogMessageSeverity.Error));
                reLogger[3] = 0;
                return reLogger;
            }
        }

        /// <summary>
        /// Starts at the parent of startFolder and looks for a direct child named folderName,
        /// moving one level up each time until it is found or the root has been checked. For
        /// example, C:\a\b\c with X checks C:\a\b\X, then C:\a\X, then C:\X. Returns false with an
        /// empty folderPath if no match is found.
        /// </summary>
        public static bool GetfolderPath(string startFolder, string folderName, out string folderPath)
        {
            bool blFileFound = false;
            DirectoryInfo dir = Directory.GetParent(startFolder);
            folderPath = "";

            while (!blFileFound && dir != null)
            {
                string[] filePath = Directory.GetDirectories(dir.FullName, "*", System.IO.SearchOption.TopDirectoryOnly);

                for (int i = 0; i < filePath.Length; i++)
                {
                    // The match is an exact, case-sensitive string comparison against the combined
                    // path.
                    if (filePath[i] == Path.Combine(dir.FullName, folderName))
                    {
                        folderPath = filePath[i];
                        blFileFound = true;
                    }
                }

                if (!blFileFound)
                {
                    // GetParent returns null above the root, which ends the loop.
                    dir = System.IO.Directory.GetParent(dir.FullName);
                }
            }
            return blFileFound;
        }


    }

}
