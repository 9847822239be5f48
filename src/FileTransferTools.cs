/*
 * Finds RobotStudio controller connections by display name and moves 3DP print-program folders
 * between the PC and the controller's (HOME$)/3DP_EXPORT directory, then loads a program's
 * _T_ROB_load_me.mod into RAPID task T_ROB1. GetControllerNames yields the names that
 * GetController matches against to return a connected RobControllerConnection, which every other
 * method takes as its first argument. The copy, remove and load methods check folder or mastership
 * state on the controller and warn the user through message boxes or the logger. They also turn
 * caught exceptions into a log entry and a false result, while GetProgramFolders lets its
 * exceptions propagate.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;

using System.IO;

using RobotStudio.Services.RobApi;
using System.Threading.Tasks;

namespace RS_3DP
{
    class FileTransferTools
    {

        /// <summary>
        /// Static, so each of these flags and the controller name below holds one value for the
        /// whole add-in; they start false and empty.
        /// </summary>
        public static bool LoadUnpackedModule = false;
        public static bool LoadTransferedModule = false;

        public static string TransferControllerName = String.Empty;

        /// <summary>
        /// Builds the list in ControllerReferences order from each reference's ToString(), the same
        /// text GetController compares against; station controllers are skipped unless
        /// IncludeStationCtrl is true.
        /// </summary>
        public static List<string> GetControllerNames(bool IncludeStationCtrl)
        {
            List<string> nameList = new List<string>();
            ControllerReferenceCollection controllerRefs = ControllerManager.ControllerReferences;

            for (int i = 0; i < controllerRefs.Count; i++)
            {
                ControllerObjectReference controllerRef = controllerRefs[i];
                if (!controllerRef.IsStationController || IncludeStationCtrl)
                {
                    nameList.Add(controllerRef.ToString());
                }
            }
            return nameList;
        }

        /// <summary>
        /// Returns the entries of (HOME$)/3DP_EXPORT/ when that folder is listed under (HOME$)/.
        /// With a null connection or no such folder it returns a one-element array whose only entry
        /// is null, so callers must check for that. Errors from ListDirectory are not caught here.
        /// </summary>
        public async static Task<RobFileInfo[]> GetProgramFolders(RobControllerConnection Con)
        {
            RobFileInfo[] rF = new RobFileInfo[1];
            RobFileInfo[] folders3dp = new RobFileInfo[1];

            if (Con == null)
            {
                return folders3dp;
            }

            rF = await Con.FileTransfer.ListDirectory("(HOME$)/");
            for (int i = 0; i < rF.Length; i++)
            {
                // Exact, case-sensitive match on the entry name; the export folder is listed at
                // most once, on the first match.
                if (rF[i].Name == "3DP_EXPORT")
                {
                    folders3dp = await Con.FileTransfer.ListDirectory("(HOME$)/3DP_EXPORT/");
                    break;
                }
            }
            return folders3dp;
        }

        /// <summary>
        /// Deletes a print program folder from 3DP_EXPORT unless it is the program the controller
        /// has active; returns true after deletion, false when blocked or when any step throws.
        /// </summary>
        public async static Task<bool> RemoveProgramFolder(RobControllerConnection Con, string ProgramFolder)
        {
            try
            {
                //Check if program folder is active in controller
                string folderNameNum = string.Format("RAPID/{0}/{1}/{2}", "T_ROB1", "T_ROB_1_COMMON_3DP", "stFolderName");
                // stFolderName holds the active folder as a RAPID string whose value text includes
                // the surrounding double quotes, which is why ProgramFolder is quoted before
                // comparing; folder Part1 is compared as "Part1".
                string strActiveFolder = await Con.RobData?.GetValue(folderNameNum);
                string programFolderData = "\"" + ProgramFolder + "\"";
                string version3dpRef = string.Format("RAPID/{0}/{1}/{2}", "T_ROB1", "T_ROB1_3DP", "st3DP_Version");
                // TryGetValue yields null when st3DP_Version in T_ROB1_3DP cannot be read, so the
                // active-folder guard only applies when that variable is readable; otherwise even
                // the active folder is deleted.
                string strversion3dpRef = await Con.RobData?.TryGetValue(version3dpRef);

                if ((strActiveFolder == programFolderData) && (strversion3dpRef != null))
                {
                    MessageBox.Show("Print Program " + "\"" + ProgramFolder + "\"" + " is active in the system, can not be deleted.", "Warning", MessageBoxButtons.OK);
                    return false;
                }
                {
                    string remoteFileName = "(HOME$)/3DP_EXPORT/" + ProgramFolder;
                    {
                        // Removes the folder together with everything under it.
                        await Con.FileTransfer.RemoveDirectoryRecursive(remoteFileName);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage("RemoveProgramFolder: " + e.Message));
                return false;
            }
        }

        /// <summary>
        /// Puts a local folder into 3DP_EXPORT/TargetSubDirectory on the controller and returns
        /// true only after the put succeeds. The transfer flag only switches the warning wording
        /// between Transfer and Restore. When 3DP_EXPORT itself is missing nothing is created; the
        /// user is warned and false is returned.
        /// </summary>
        public async static Task<bool> CopyFolderToController(RobControllerConnection Con, string SourceFolderPath, string TargetSubDirectory, bool transfer)
        {
            bool result = false;
            try
            {
                IRobFileTransfer ft = Con.FileTransfer;
                //(HOME$) means redirected to $TMP/RobotStudio/VirtualController under non-Realtime controller
                string targetDir = "(HOME$)/3DP_EXPORT/";
                if (!await ft.DirectoryExists(targetDir))
                {
                    if (transfer)
                    {
                        MessageBox.Show("3DP_EXPORT folder is missing in system.\n\nTransfer will be canceled.", "Warning", MessageBoxButtons.OK);
                    }
                    else
                    {
                        MessageBox.Show("3DP_EXPORT folder is missing in system.\n\nRestore will be canceled.", "Warning", MessageBoxButtons.OK);
                    }
                    return result;
                }

                //Check if 3DP folder i exists in controller

                targetDir = targetDir + TargetSubDirectory;
                // An existing program of the same name is replaced only after the user answers
                // Yes; it is deleted first so that no files of the old program remain mixed with
                // the new ones.
                if (await ft.DirectoryExists(targetDir))
                {
                    string strQuestion = "\"" + TargetSubDirectory + "\"";
                    if (MessageBox.Show("Print Program " + strQuestion + " exists in target controller.\n\nOverwrite?",
                        "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return result;
                    }
                    else
                    {
                        await ft.RemoveDirectoryRecursive(targetDir);
                    }
                }
                await ft.PutDirectory(SourceFolderPath, targetDir);

                result = true;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage("CopyFileToControllerHome " + e.Message));
            }

            return result;
        }

        /// <summary>
        /// Copies a program folder out of the controller's 3DP_EXPORT into TargetFolderPath on the
        /// PC; here SourceFolderPath is the folder name relative to 3DP_EXPORT, not a PC path.
        /// </summary>
        public async static Task<bool> CopyFolderToPC(RobControllerConnection Con, string SourceFolderPath, string TargetFolderPath)
        {
            bool result = false;
            try
            {
                IRobFileTransfer ft = Con.FileTransfer;

                //(HOME$) means redirected to $TMP/RobotStudio/VirtualController under non-Realtime controller
                string targetDir = "(HOME$)/3DP_EXPORT/";
                if (!await ft.DirectoryExists(targetDir))
                {
                    MessageBox.Show("3DP_EXPORT folder is missing in system.\n\nTransfer will be canceled.", "Warning", MessageBoxButtons.OK);
                    return result;
                }
                // The base already ends with '/', so Path.Combine adds no separator: "Part1" gives
                // "(HOME$)/3DP_EXPORT/Part1".
                targetDir = Path.Combine(targetDir, SourceFolderPath);

                await ft.GetDirectory(targetDir, TargetFolderPath);

                result = true;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage("CopyFileToPC: " + e.Message));
            }

            return result;
        }

        /// <summary>
        /// Loads TargetSubDirectory's _T_ROB_load_me.mod into task T_ROB1. Returns true only after
        /// a successful load, and false when the file is absent, write access is missing or
        /// anything throws.
        /// </summary>
        public async static Task<bool> Load3DPmodule(RobControllerConnection Con, string TargetSubDirectory)
        {
            try
            {
                bool blSimulation = false;
                ControllerReferenceCollection controllerRefs = ControllerManager.ControllerReferences;

                // The connection counts as simulated when its matching reference is a station
                // controller; a connection with no matching reference is treated as a real
                // controller.
                for (int i = 0; i < controllerRefs.Count; i++)
                {
                    ControllerObjectReference controllerRef = controllerRefs[i];
                    if (controllerRef.RobControllerConnection == Con)
                    {
                        if (controllerRef.IsStationController)
                        {
                            blSimulation = true;
                        }
                    }
                }

                // Real controllers must already have Edit mastership held by this client, so the
                // load is not attempted without write access; station controllers skip this check.
                if (!blSimulation)
                {
                    var mastership = await Con.Mastership.GetInfo(RobMastershipResource.Edit);
                    if (!(mastership.HeldByMe))
                    {
                        Logger.AddMessage(new LogMessage("3DP - Write Access missing, module \"T_ROB1_3DP\" could not be loaded.", LogMessageSeverity.Warning));
                        return false;
                    }
                }

                string LoadMeFile = "(HOME$)/3DP_EXPORT/" + TargetSubDirectory + "/_T_ROB_load_me.mod";

                if (await Con.FileTransfer.FileExists(LoadMeFile))
                {
                    try
                    {
                        // Edit mastership is taken around the load itself for every controller; a
                        // failure here is logged as a warning and returns false without reaching
                        // the outer catch.
                        await Con.MastershipHelper.ExecuteWithResourceAsync(RobMastershipResource.Edit, async () =>
                        {
                            //Unload happens as part of Load with option Replace
                            await Con.Rapid.LoadModuleFromController("T_ROB1", LoadMeFile, RobRapidLoadMode.Replace);
                        }, true);
                    }

                    catch (Exception e3)
                    {
                        Logger.AddMessage(new LogMessage("3DP - Module \"T_ROB1_3DP\" could not be loaded.", LogMessageSeverity.Warning));
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message));
            }
            return false;
        }



        /// <summary>
        /// Returns the connection whose reference text equals controllerName, only if it is
        /// connected. The first match ends the search, so an unknown or disconnected name yields
        /// null, as does any exception, which is logged.
        /// </summary>
        public static RobControllerConnection GetController(string controllerName)
        {
            RobControllerConnection ConOut = null;
            try
            {
                ControllerReferenceCollection controllerRefs = ControllerManager.ControllerReferences;

                for (int i = 0; i < controllerRefs.Count; i++)
                {
                    ControllerObjectReference controllerRef = controllerRefs[i];
                    string refName = controllerRef.ToString();
                    if (refName == controllerName)
                    {
                        RobControllerConnection SearchedCon = controllerRef.RobControllerConnection;
                        if (!SearchedCon.IsConnected)
                        {
                            break;
                        }
                        else
                        {
                            ConOut = SearchedCon;
                            break;
                        }
                    }
                }
                return ConOut;
            }
            catch (System.Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message));
            }
            return ConOut;
        }
    }
}
