// Example host set-up (not part of RobotStudio or of the add-in): the small station that the example and the
// tests start the add-in in, built as RobotStudio would hold it.
using System;
using System.Collections.Generic;
using System.IO;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudioHost
{
    public static class SampleStation
    {
        /// <summary>
        /// A virtual IRC5 controller "Controller1" (task T_ROB1: robot ROB_1 on a linear track, a rotational
        /// positioner, an extruder axis, work object and tool) whose system folder is root/Controller1, a second controller
        /// "Controller2" in root/Controller2, and the LocalAppData ABB/RobotStudio folder under root.
        /// </summary>
        public static Station Build(string root)
        {
            // On Linux and macOS, .NET takes LocalApplicationData from XDG_DATA_HOME, so setting
            // it first puts the ABB/RobotStudio folder under root. On Windows, the variable is
            // ignored and the user's real local application data folder is used.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "LocalAppData"));
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ABB", "RobotStudio"));

            var station = new Station { Name = "Station1" };
            RsIrc5Controller controller = NewController(station, root, "Controller1", true);

            var track = new Mechanism("TRACK_1", MechanismType.TransportTrolley);
            track.AddJoint(JointType.Linear, Vector3.XVector, Vector3.ZeroVector, 0, 3);
            var trackUnit = new RsMechanicalUnit("TRACK_1", MechanicalUnitType.Positioner, track) { LogicalAxes = new[] { 7 } };

            var robot = new Mechanism("GANTRY_ROB_1", MechanismType.Robot) { FlangeOffset = new Vector3(0, 0, -0.1) };
            robot.AddJoint(JointType.Linear, Vector3.XVector, Vector3.ZeroVector, -0.5, 1.5);
            robot.AddJoint(JointType.Linear, Vector3.YVector, Vector3.ZeroVector, -1, 1);
            robot.AddJoint(JointType.Linear, Vector3.ZVector, Vector3.ZeroVector, 0, 1.5);
            robot.AddJoint(JointType.Rotational, Vector3.ZVector, Vector3.ZeroVector, -Math.PI, Math.PI);
            robot.AddJoint(JointType.Rotational, Vector3.YVector, Vector3.ZeroVector, -Math.PI, Math.PI);
            robot.AddJoint(JointType.Rotational, Vector3.XVector, Vector3.ZeroVector, -Math.PI, Math.PI);
            var robotUnit = new RsMechanicalUnit("ROB_1", MechanicalUnitType.Robot, robot);
            robotUnit.SetBaseFrameMovedBy(trackUnit);

            var positioner = new Mechanism("POSITIONER_1", MechanismType.Positioner);
            positioner.Transform.Matrix = new Matrix4(new Vector3(1.2, 0, 0.5));
            positioner.AddJoint(JointType.Rotational, Vector3.ZVector, Vector3.ZeroVector, -2 * Math.PI, 2 * Math.PI);
            var positionerUnit = new RsMechanicalUnit("STN_1", MechanicalUnitType.Positioner, positioner) { LogicalAxes = new[] { 8 } };

            var extruder = new Mechanism("EXTRUDER_1", MechanismType.Positioner);
            extruder.AddJoint(JointType.Rotational, Vector3.ZVector, Vector3.ZeroVector, -2 * Math.PI, 2 * Math.PI);
            var extruderUnit = new RsMechanicalUnit("EXTR_1", MechanicalUnitType.Positioner, extruder) { LogicalAxes = new[] { 9 } };

            controller.MechanicalUnits.Add(robotUnit);
            controller.MechanicalUnits.Add(trackUnit);
            controller.MechanicalUnits.Add(positionerUnit);
            controller.MechanicalUnits.Add(extruderUnit);

            var task = new RsTask("T_ROB1") { Mechanism = robot };
            controller.Tasks.Add(task);
            var tool = new RsToolData { Name = "tool3DP" };
            tool.Frame.Matrix = new Matrix4(new Vector3(0, 0, 0.1));
            var wobj = new RsWorkObject { Name = "wobj3DP" };
            wobj.UserFrame.Matrix = new Matrix4(new Vector3(1.2, 0, 0.5));
            task.DataDeclarations.Add(tool);
            task.DataDeclarations.Add(wobj);
            task.ActiveTool = tool;
            task.ActiveWorkObject = wobj;
            foreach (string proc in new[] { "PrintL", "DispL", "ExtrudeL", "CalibL" })
                task.RapidProcedures.Add(new KeyValuePair<string, string[]>(proc, new[] { "robtarget", "speeddata", "zonedata", "tooldata", "wobjdata" }));

            // RobotStudio's default instruction template of a task.
            var move = new RsProcessDefinition("Move");
            var moveTemplate = new RsProcessTemplate("Default");
            moveTemplate.InstructionTemplates.Add(NewTemplate("MoveL", MotionType.Linear));
            moveTemplate.InstructionTemplates.Add(NewTemplate("MoveJ", MotionType.Joint));
            move.ProcessTemplates.Add(moveTemplate);
            move.ActiveProcessTemplate = moveTemplate;
            task.ProcessDefinitions.Add(move);
            task.ActiveProcessDefinition = move;

            controller.Connection.RobData.Values["RAPID/T_ROB1/" + tool.Name] = "[TRUE,[[0,0,100],[1,0,0,0]],[1,[0,0,50],[1,0,0,0],0,0,0]]";

            NewController(station, root, "Controller2", false);
            station.ActiveTask = task;
            return station;
        }

        private static RsIrc5Controller NewController(Station station, string root, string name, bool inStation)
        {
            string systemPath = Path.Combine(root, name);
            Directory.CreateDirectory(Path.Combine(systemPath, "HOME", "3DP_EXPORT"));
            Directory.CreateDirectory(Path.Combine(systemPath, "HOME", "3DP_RAPID"));
            var controller = new RsIrc5Controller(name, systemPath);
            // The RAPID data of the 3DP system modules that the add-in reads: both are 3DP controllers.
            var data = controller.Connection.RobData.Values;
            data["RAPID/T_ROB1/T_ROB1_HEAT_CONTROL_3DP/option3DPextrudeHeat"] = "TRUE";
            data["RAPID/T_GUI/T_GUI_3DP/optionFanControl"] = "TRUE";
            data["RAPID/T_GUI/T_GUI_3DP/optionPrintBedControl"] = "TRUE";
            data["RAPID/T_ROB1/T_X_BED_SETUP_4/nPrintBedsCount"] = "4";
            data["RAPID/T_ROB1/T_ROB_1_COMMON_3DP/version3DP"] = "3.1";
            data["RAPID/T_ROB1/T_ROB_1_COMMON_3DP/stFolderName"] = "\"\"";
            if (inStation) station.Irc5Controllers.Add(controller);
            ControllerManager.ControllerReferences.Add(new ControllerObjectReference(controller.Connection, inStation));
            return controller;
        }

        private static RsInstructionTemplate NewTemplate(string name, MotionType motionType)
        {
            var template = new RsInstructionTemplate(name, motionType);
            template.InstructionArguments.Add(new RsInstructionArgument("ToPoint", ""));
            template.InstructionArguments.Add(new RsInstructionArgument("Speed", "v100"));
            template.InstructionArguments.Add(new RsInstructionArgument("Zone", "z1"));
            return template;
        }
    }
}
