/*
 * Loads RAPID instruction templates for 3DP processes into the active IRC5 task and provides
 * helpers for setpoint lists. LoadProcessTemplates waits for the task's base symbol table, then
 * picks visible procedures that take a robtarget parameter, are not already move instruction
 * definitions and are listed in ProcessSettings.SupportedProcesses. For each one it asks
 * ProcessTemplateXML for a matching XML file and applies it. ProcessTools formats setpoint fields
 * as newline-joined text and reorders setpoints by layer in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Threading.Tasks;
using RobotStudio.Services.RobApi;
using ABB.Robotics.RobotStudio.Environment;
using ABBInternal.ElementCommands.InstructionTemplates;
using RobotStudio.Services.RapidLanguage.Symbols;
using RobotStudio.Services.Controller.InstructionTemplates;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio;

namespace RS_3DP {
    // ------------------------------------------------------------------------------
    class ProcessTemplates {

        /// <summary>
        /// Errors are logged as warnings and never rethrown, so callers always see a completed
        /// task.
        /// </summary>
        public async static Task LoadProcessTemplates() {

            try {

                RsTask task = Station.ActiveStation.ActiveTask;
                // Tasks on any other controller type return without loading anything.
                if (!(task.Parent is RsIrc5Controller))
                    return;

                var _vm = new EditInstructionTemplateViewModel(task);
                // Symbols are only queried after the base symbol table is complete.
                await _vm.TaskContext.BaseSymbolTableComplete;

                // Used as a case-insensitive name set; Distinct with the same comparer keeps
                // ToDictionary from failing on names that differ only in case.
                var existing = _vm.Document.MoveInstructionDefinitions
                            .Select(x => x.Name)
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .ToDictionary(
                                s => s,
                                s => s,
                                StringComparer.OrdinalIgnoreCase
                            );

                foreach (var proc in _vm.TaskContext.SymbolTable
                                                    .GetVisibleSymbols(_vm.TaskContext.TaskUrl, false)
                                                    .OfType<RapidSymbolProcedure>()
                                                    .Where(proc => !existing.ContainsKey(proc.Name))
                                                    .OrderBy(proc => proc.Name)
                                                    .Where(proc => proc.Parameters.Any(p => p.DataType == "robtarget"))) {

                    if (ProcessSettings.SupportedProcesses.Contains(proc.Name)) {
                        string template = ProcessTemplateXML(proc.Name);
                        // An empty string means no template file was found, so the procedure is
                        // skipped.
                        if (template.Length > 1) {
                            try {
                                var newDefs = InstructionDefinitionDocument.FromXml(XDocument.Load(template));
                                newDefs.Apply(task, true);
                            }
                            catch (Exception ex)  // Continue with the next template
                            {
                                Logger.AddMessage(new LogMessage("3DP - Process Template " + proc.Name + " not loaded. " + ex.Message, LogMessageSeverity.Warning));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage("3DP - Process Templates not loaded. " + ex.Message, LogMessageSeverity.Warning));
            }
        }

        /// <summary>
        /// Returns the full path of the template file for the process, or an empty string when none
        /// is found.
        /// </summary>
        static string ProcessTemplateXML(string process) {

            string result ="";

            try {

                // Go from Ref location
                string prgPath = Assembly.GetExecutingAssembly().Location;

                // drill up to find Process templates.
                bool exit = false;
                DirectoryInfo parentDir = Directory.GetParent(prgPath);

                // Climbs one parent at a time from the assembly folder until a child named
                // Documentation is found or the root is passed, where GetParent returns null.
                while (!exit && (parentDir != null)) {
                    foreach (var directory in Directory.GetDirectories(parentDir.FullName, "*", SearchOption.TopDirectoryOnly)) {
                        if (directory == Path.Combine(parentDir.FullName, "Documentation")) {
                            prgPath = directory;
                            exit = true;
                        }
                    }

                    if (!exit) {
                        parentDir = Directory.GetParent(parentDir.FullName);
                    }
                }

                // If no ProcessTemplates subfolder exists, prgPath stays on Documentation and that
                // folder's files are searched instead.
                if (exit) {
                    var dirs = Directory.GetDirectories(prgPath);
                    for (int index = 0; index < dirs.Length; index++) {
                        if (dirs[index] == Path.Combine(prgPath, "ProcessTemplates")) {
                            prgPath = dirs[index];
                            exit = true;
                        }
                    }

                    foreach (var file in Directory.GetFiles(prgPath)) {
                        string tidyFile = file;
                        // Names shorter than the process name plus ".xml" cannot match.
                        if (tidyFile.Length < process.Length + 4)
                            continue;
                        // Only the last process.Length + 4 characters are compared,
                        // case-sensitively. For process "Extrude" that is 11 characters, so
                        // "MyExtrude.xml" also matches, and a later match replaces an earlier one.
                        tidyFile = tidyFile.Substring((tidyFile.Length - (process.Length + 4)), process.Length + 4);
                        if (tidyFile == (process + ".xml")) {
                            // The path is rebuilt from the matched suffix, giving prgPath combined
                            // with process + ".xml".
                            result = Path.Combine(prgPath, tidyFile);
                        }
                    }
                }
                else {
                    Logger.AddMessage(new LogMessage("3DP - Process Template(s) not found.", LogMessageSeverity.Warning));
                }

                return result;
            }
            catch  // Continue if file not found
            {
                Logger.AddMessage(new LogMessage("3DP - Process Template(s) not found.", LogMessageSeverity.Warning));
                return result;
            }

        }

    }

    // ------------------------------------------------------------------------------
    class ProcessTools {

        /// <summary>
        /// pos 1, 2 or 3 selects Layer, Zone or Value; any other pos gives empty lines. With layers
        /// 1 and 5 and pos 1 the result is "1\n5", and an empty list gives "".
        /// </summary>
        public static string UpdateSetpointsListLabel( List<Data3DPsetpoint> HeatZones, int pos ) {
            string label = string.Empty;
            string appendlabel = string.Empty;
            for (int i = 0; i < HeatZones.Count; i++) {
                Data3DPsetpoint point = HeatZones[i];
                switch (pos) {
                    case 1: label = point.Layer.ToString(); break;
                    case 2: label = point.Zone.ToString(); break;
                    case 3: label = point.Value.ToString(); break;
                }
                switch (i) {
                    case 0: appendlabel = label; break;
                    default: appendlabel += "\n" + label; break;
                }
            }
            return appendlabel;
        }


		// Orders setpoints, keeping zones per layer
		public static List<Data3DPsetpoint> SortSetpointsLayerAscending( List<Data3DPsetpoint> sortList ) {

			// list and sortList refer to the same object, so the input is reordered in place and
			// returned.
			List<Data3DPsetpoint> list = sortList;

			if (list.Count < 2)
				return list;

            for (int i = 0; i < sortList.Count; i++) {

                Data3DPsetpoint sort = list[i];
                int changePost = i;
                bool changeMe = false;

                // Scanning from the end down means changePost ends at the lowest earlier index
                // whose layer is greater. For layers [2,3,1], at i=2 it goes to 1 and then 0.
                for (int j = (sortList.Count() - 1) ; j >= 0; j--) {
                    if (sortList[j].Layer > sort.Layer) {
                        if (i > j) {
                            changePost = j;
                            changeMe = true;
                        }
                    }
                }

                if (changeMe) {
                    // changePost is always below i, so removing at i does not shift the insert
                    // position; [2,3,1] becomes [1,2,3].
                    sortList.Remove(sortList[i]);
                    sortList.Insert(changePost, sort);
                }
            }

            return list;

		}

	}
}
