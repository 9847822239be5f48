// Stand-in for RobotStudio services (RAPID symbols, instruction templates, auto-configuration, physics),
// written from RS_3DP's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using RobotStudio.Services.RapidLanguage.Symbols;
using RobotStudio.Services.RobApi;

namespace RobotStudio.Services.RapidLanguage.Symbols
{
    public class RapidSymbol
    {
        public RapidSymbol(string name) { Name = name; }
        public string Name { get; }
    }

    public class RapidParameter
    {
        public RapidParameter(string dataType) { DataType = dataType; }
        public string DataType { get; }
    }

    public class RapidSymbolProcedure : RapidSymbol
    {
        public RapidSymbolProcedure(string name, IEnumerable<string> parameterTypes) : base(name)
        {
            Parameters = parameterTypes.Select(t => new RapidParameter(t)).ToList();
        }
        public List<RapidParameter> Parameters { get; }
    }

    public class RapidSymbolDataDeclaration : RapidSymbol
    {
        public RapidSymbolDataDeclaration(string name, string dataType) : base(name) { DataType = dataType; }
        public string DataType { get; }
    }
}

namespace RobotStudio.Services.Rapid
{
    /// <summary>The symbols a task sees: its procedures, the loaded modules' data and RAPID's predefined data.</summary>
    public class RapidSymbolTable
    {
        private static readonly string[] s_speedData = { "v5", "v10", "v20", "v30", "v40", "v50", "v60", "v80", "v100", "v150", "v200", "v300", "v400", "v500", "v600", "v800", "v1000", "v1500", "v2000", "v2500", "v3000", "v4000", "v5000", "v6000", "v7000", "vmax" };
        private static readonly string[] s_zoneData = { "fine", "z0", "z1", "z5", "z10", "z15", "z20", "z30", "z40", "z50", "z60", "z80", "z100", "z150", "z200" };
        private readonly RsTask _task;
        private readonly RobControllerConnection _connection;

        public RapidSymbolTable(RsTask task, RobControllerConnection connection) { _task = task; _connection = connection; }

        public IEnumerable<RapidSymbol> GetVisibleSymbols(string taskUrl, bool includeHidden)
        {
            return _task.RapidProcedures.Select(p => (RapidSymbol)new RapidSymbolProcedure(p.Key, p.Value));
        }

        public IEnumerable<RapidSymbolDataDeclaration> GetVisibleDataDeclarations(string taskUrl, string dataType)
        {
            // For speeddata and zonedata the list starts from RAPID's predefined names. Any other
            // type starts empty, so RAPID's predefined data such as tool0 for tooldata or wobj0
            // for wobjdata is not listed, and only declarations found in the loaded module texts
            // appear. The taskUrl argument is ignored in this stub; the task given to the
            // constructor is used instead.
            IEnumerable<string> names = dataType == "speeddata" ? s_speedData : dataType == "zonedata" ? s_zoneData : new string[0];
            if (_connection.Rapid.LoadedModules.TryGetValue(_task.Name, out var modules))
                foreach (string text in modules.Values)
                    names = names.Concat(RobRapid.DataDeclarations(text).Where(d => d.Groups["type"].Value == dataType).Select(d => d.Groups["name"].Value));
            return names.Distinct().Select(n => new RapidSymbolDataDeclaration(n, dataType)).ToList();
        }
    }

    public class RapidTaskContext
    {
        public RapidTaskContext(RsTask task, RobControllerConnection connection)
        {
            TaskUrl = "RAPID/" + task.Name;
            SymbolTable = new RapidSymbolTable(task, connection);
        }
        public string TaskUrl { get; }
        public Task BaseSymbolTableComplete => Task.FromResult(0);
        public RapidSymbolTable SymbolTable { get; }
    }

    public static class RapidExpressionHelper
    {
        /// <summary>tooldata "[robhold,[[x,y,z],[q1,q2,q3,q4]],...]" (mm) into the TCP frame (m).</summary>
        public static Matrix4 ToolDataDeclToMatrix(string toolData)
        {
            double[] n = Regex.Matches(toolData, @"-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?").Cast<Match>()
                .Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
            double w = n[3], x = n[4], y = n[5], z = n[6];
            var m4 = new Matrix4(
                new Vector3(1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y)),
                new Vector3(2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x)),
                new Vector3(2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y)),
                new Vector3(n[0] / 1000, n[1] / 1000, n[2] / 1000));
            return m4;
        }
    }
}

namespace RobotStudio.Services.Rapid.Language
{
    public static class ControllerSymbolManager
    {
        public static RapidTaskContext GetTaskContext(RobControllerConnection connection, string task)
        {
            return new RapidTaskContext(connection.Controller.Tasks[task], connection);
        }
    }
}

namespace RobotStudio.Services.Controller.InstructionTemplates
{
    public class MoveInstructionDefinition
    {
        public MoveInstructionDefinition(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// Instruction template files: &lt;InstructionDefinitions&gt; holding &lt;ProcessDefinition Name&gt; /
    /// &lt;ProcessTemplate Name ActiveMotionType&gt; / &lt;MoveInstruction Name MotionType&gt; / &lt;Argument Name Value&gt;.
    /// </summary>
    public class InstructionDefinitionDocument
    {
        private readonly XElement _root;
        private InstructionDefinitionDocument(XElement root) { _root = root; }

        public static InstructionDefinitionDocument FromXml(XDocument document) { return new InstructionDefinitionDocument(document.Root); }

        public static InstructionDefinitionDocument FromTask(RsTask task)
        {
            var root = new XElement("InstructionDefinitions",
                task.ProcessDefinitions.SelectMany(d => d.ProcessTemplates).SelectMany(t => t.InstructionTemplates)
                    .Select(i => new XElement("MoveInstruction", new XAttribute("Name", i.Name))));
            return new InstructionDefinitionDocument(root);
        }

        public IEnumerable<MoveInstructionDefinition> MoveInstructionDefinitions =>
            _root.Descendants("MoveInstruction").Select(e => new MoveInstructionDefinition((string)e.Attribute("Name")));

        /// <summary>Creates the process definitions, templates and instruction templates in the task.</summary>
        public void Apply(RsTask task, bool replace)
        {
            foreach (XElement pd in _root.Elements("ProcessDefinition"))
            {
                RsProcessDefinition existing = task.ProcessDefinitions[(string)pd.Attribute("Name")];
                if (existing != null)
                {
                    if (!replace) continue;
                    task.ProcessDefinitions.Remove(existing);
                }
                var def = new RsProcessDefinition((string)pd.Attribute("Name"));
                foreach (XElement pt in pd.Elements("ProcessTemplate"))
                {
                    var template = new RsProcessTemplate((string)pt.Attribute("Name"))
                    {
                        ActiveMotionType = (MotionType)Enum.Parse(typeof(MotionType), (string)pt.Attribute("ActiveMotionType") ?? "Linear")
                    };
                    foreach (XElement mi in pt.Elements("MoveInstruction"))
                    {
                        var it = new RsInstructionTemplate((string)mi.Attribute("Name"),
                            (MotionType)Enum.Parse(typeof(MotionType), (string)mi.Attribute("MotionType") ?? "Linear"));
                        foreach (XElement a in mi.Elements("Argument"))
                            it.InstructionArguments.Add(new RsInstructionArgument((string)a.Attribute("Name"), (string)a.Attribute("Value") ?? ""));
                        template.InstructionTemplates.Add(it);
                    }
                    def.ProcessTemplates.Add(template);
                }
                def.ActiveProcessTemplate = def.ProcessTemplates.FirstOrDefault();
                task.ProcessDefinitions.Add(def);
            }
        }
    }
}

namespace ABBInternal.ElementCommands.InstructionTemplates
{
    using RobotStudio.Services.Controller.InstructionTemplates;
    using RobotStudio.Services.Rapid;

    public class EditInstructionTemplateViewModel
    {
        public EditInstructionTemplateViewModel(RsTask task)
        {
            TaskContext = new RapidTaskContext(task, ((RsIrc5Controller)task.Parent).Connection);
            Document = InstructionDefinitionDocument.FromTask(task);
        }
        public RapidTaskContext TaskContext { get; }
        public InstructionDefinitionDocument Document { get; }
    }
}

namespace RobotStudio.API.Internal
{
    public class Physics
    {
        public bool DeferTransformChanges { get; set; }
    }

    public static class ApiServices
    {
        public static Physics Physics { get; } = new Physics();
    }
}

namespace QualeLia
{
    /// <summary>Auto-configuration of a path: reach of every target, answered by the robot's inverse kinematics.</summary>
    public class CKT_AutoConfiguration
    {
        private readonly RsPathProcedure _path;
        private CKT_AutoConfiguration(RsPathProcedure path) { _path = path; }

        public static System.Threading.Tasks.Task<CKT_AutoConfiguration> CreateAsync(RsPathProcedure path)
        {
            return System.Threading.Tasks.Task.FromResult(new CKT_AutoConfiguration(path));
        }

        private RsTask Task => (RsTask)_path.Parent;
        private IEnumerable<RsMoveInstruction> Moves => _path.Instructions.OfType<RsMoveInstruction>();

        private RsTarget TargetOf(RsMoveInstruction mi)
        {
            RsRobTarget rt = mi.GetToRobTarget();
            return Task.Targets.FirstOrDefault(t => t.RobTarget == rt);
        }

        /// <summary>The plain robot has one configuration per target, so the first one is always configured.</summary>
        public bool FirstTargetConfigured => true;
        public RsMoveInstruction GetFirstInstruction() { return Moves.FirstOrDefault(); }
        public RsTarget GetFirstTarget() { RsMoveInstruction mi = GetFirstInstruction(); return mi == null ? null : TargetOf(mi); }

        /// <summary>True when every target of the path is reachable; the robot is left at the last one.</summary>
        public System.Threading.Tasks.Task<bool> ExecuteAsync(bool keepJointConfiguration)
        {
            double[] last = null;
            foreach (RsMoveInstruction mi in Moves)
            {
                RsTarget target = TargetOf(mi);
                last = target == null ? null : ControllerHelper.Solve(Task, target);
                if (last == null) return System.Threading.Tasks.Task.FromResult(false);
            }
            if (last != null) Task.Mechanism.SetJointValues(last, true);
            return System.Threading.Tasks.Task.FromResult(true);
        }
    }
}

namespace QualeLia.AdditionalTools
{
    /// <summary>The robot configuration dialog, as a plain form.</summary>
    public class ConfigurationsDlg : Form
    {
        public ConfigurationsDlg()
        {
            Text = "Configurations";
            var ok = new Button { Text = "Apply", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public Task<bool> SetTarget(ProjectObject target)
        {
            Text = "Configurations - " + target?.Name;
            return Task.FromResult(target != null);
        }
    }
}
