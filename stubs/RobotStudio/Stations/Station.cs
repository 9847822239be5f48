// Stand-in for RobotStudio (ABB.Robotics.RobotStudio.Stations): the station model, written from RS_3DP's callers.
// Plain objects in collections; targets, frames and mechanisms do real math.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    /// <summary>A list that sets the parent of what is added and tells the project of the change.</summary>
    public class ProjectObjectCollection<T> : Collection<T> where T : class
    {
        private readonly ProjectObject _owner;
        public ProjectObjectCollection(ProjectObject owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is ProjectObject po)
            {
                if (_owner != null) po.Parent = _owner;
                Project.OnProjectObjectChanged(po, ProjectObjectChangeType.Added);
            }
        }

        protected override void RemoveItem(int index)
        {
            ProjectObject po = this[index] as ProjectObject;
            base.RemoveItem(index);
            if (po != null) Project.OnProjectObjectChanged(po, ProjectObjectChangeType.Removed);
        }

        public T this[string name] => this.FirstOrDefault(o => (o as ProjectObject)?.Name == name);
    }

    public class Station : Project
    {
        private RsTask _activeTask;

        public Station()
        {
            Irc5Controllers = new ProjectObjectCollection<RsIrc5Controller>(this);
            GraphicComponents = new ProjectObjectCollection<GraphicComponent>(this);
            TemporaryGraphics = new TemporaryGraphicCollection();
        }

        public static Station ActiveStation => ActiveProject as Station;

        public ProjectObjectCollection<RsIrc5Controller> Irc5Controllers { get; }
        public ProjectObjectCollection<GraphicComponent> GraphicComponents { get; }
        public TemporaryGraphicCollection TemporaryGraphics { get; }

        public RsTask ActiveTask
        {
            get { return _activeTask; }
            set { _activeTask = value; Project.OnProjectObjectChanged(value, ProjectObjectChangeType.AttributeValue); }
        }
    }

    /// <summary>A frame relative to a parent frame (Matrix) and in the world (GlobalMatrix).</summary>
    public class Transform
    {
        private Matrix4 _matrix = Matrix4.Identity;
        public Func<Matrix4> ParentMatrix { get; set; }

        public Matrix4 Matrix { get { return _matrix; } set { _matrix = value; } }

        public Matrix4 GlobalMatrix
        {
            get { return ParentMatrix == null ? _matrix : ParentMatrix() * _matrix; }
            set { _matrix = ParentMatrix == null ? value : ParentMatrix().Inverse() * value; }
        }

        public double X { get { return _matrix.t.x; } set { _matrix.t.x = value; } }
        public double Y { get { return _matrix.t.y; } set { _matrix.t.y = value; } }
        public double Z { get { return _matrix.t.z; } set { _matrix.t.z = value; } }
    }

    public class Frame : Transform { }

    public class RsTask : ProjectObject
    {
        private RsProcessDefinition _activeProcessDefinition;

        public RsTask(string name)
        {
            Name = name;
            PathProcedures = new ProjectObjectCollection<RsPathProcedure>(this);
            DataDeclarations = new ProjectObjectCollection<RsDataDeclaration>(this);
            Targets = new ProjectObjectCollection<RsTarget>(this);
            ProcessDefinitions = new ProjectObjectCollection<RsProcessDefinition>(this);
        }

        public ProjectObjectCollection<RsPathProcedure> PathProcedures { get; }
        public ProjectObjectCollection<RsDataDeclaration> DataDeclarations { get; }
        public ProjectObjectCollection<RsTarget> Targets { get; }
        public ProjectObjectCollection<RsProcessDefinition> ProcessDefinitions { get; }

        public RsWorkObject ActiveWorkObject { get; set; }
        public RsToolData ActiveTool { get; set; }
        public Mechanism Mechanism { get; set; }

        /// <summary>The task frame in the world (where the robot's world coordinates start).</summary>
        public Matrix4 Frame { get; set; } = Matrix4.Identity;

        /// <summary>RAPID procedures the task sees (name and parameter data types), read by the symbol table.</summary>
        public List<KeyValuePair<string, string[]>> RapidProcedures { get; } = new List<KeyValuePair<string, string[]>>();

        public RsProcessDefinition ActiveProcessDefinition
        {
            get { return _activeProcessDefinition; }
            set { _activeProcessDefinition = value; Project.OnProjectObjectChanged(this, ProjectObjectChangeType.AttributeValue); }
        }
    }

    public class RsDataDeclaration : ProjectObject
    {
        public string ModuleName { get; set; }
    }

    public class ExternalAxisValues
    {
        public double Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f;
    }

    public class RsRobTarget : RsDataDeclaration
    {
        public Frame Frame { get; } = new Frame();
        public ExternalAxisValues ExternalAxes { get; private set; } = new ExternalAxisValues();
        public void SetExternalAxes(ExternalAxisValues values, bool keepPosition) { ExternalAxes = values; }
    }

    public class RsWorkObject : RsDataDeclaration
    {
        public RsWorkObject()
        {
            ObjectFrame.ParentMatrix = () => UserFrame.GlobalMatrix;
        }
        public Frame UserFrame { get; } = new Frame();
        public Frame ObjectFrame { get; } = new Frame();
        public bool RobotHold { get; set; }
        public bool UserFrameProgrammed { get; set; } = true;
        /// <summary>Name of the mechanical unit that moves the user frame ("" when fixed).</summary>
        public string UserFrameMechanicalUnit { get; set; } = "";
    }

    public class RsToolData : RsDataDeclaration
    {
        /// <summary>The TCP relative to the robot flange.</summary>
        public Frame Frame { get; } = new Frame();
    }

    public class RsTarget : ProjectObject
    {
        public RsTarget(RsWorkObject workObject, RsRobTarget robTarget)
        {
            WorkObject = workObject;
            RobTarget = robTarget;
            Name = robTarget.Name;
        }
        public RsWorkObject WorkObject { get; }
        public RsRobTarget RobTarget { get; }
        /// <summary>The robtarget's frame is relative to its work object.</summary>
        public Matrix4 GlobalMatrix => WorkObject.ObjectFrame.GlobalMatrix * RobTarget.Frame.Matrix;
    }

    public enum MotionType { Linear, Joint, Circular }

    public class RsInstruction : ProjectObject { }

    public class RsMoveInstruction : RsInstruction
    {
        public RsMoveInstruction(RsTask task, string processDefinition, string processTemplate, MotionType motionType,
            string workObject, string toPoint, string tool)
        {
            Task = task;
            ProcessDefinitionName = processDefinition;
            ProcessTemplateName = processTemplate;
            MotionType = motionType;
            WorkObjectName = workObject;
            ToPointName = toPoint;
            ToolName = tool;
            RsProcessTemplate template = task.ProcessDefinitions[processDefinition]?.ProcessTemplates[processTemplate];
            Name = template?.GetInstructionTemplate(motionType)?.Name ?? (motionType == MotionType.Joint ? "MoveJ" : "MoveL");
        }
        public RsTask Task { get; }
        public string ProcessDefinitionName { get; }
        public string ProcessTemplateName { get; }
        public MotionType MotionType { get; }
        public string WorkObjectName { get; }
        public string ToPointName { get; }
        public string ToolName { get; }

        public RsInstructionArgument GetToPointArgument()
        {
            return ToPointName == null ? null : new RsInstructionArgument("ToPoint", ToPointName);
        }

        public RsRobTarget GetToRobTarget()
        {
            return Task.DataDeclarations.OfType<RsRobTarget>().FirstOrDefault(t => t.Name == ToPointName);
        }
    }

    public class RsPathProcedure : ProjectObject
    {
        public RsPathProcedure(string name)
        {
            Name = name;
            Instructions = new ProjectObjectCollection<RsInstruction>(this);
        }
        public string ModuleName { get; set; }
        public ProjectObjectCollection<RsInstruction> Instructions { get; }
    }

    public class RsProcessDefinition : ProjectObject
    {
        public RsProcessDefinition(string name)
        {
            Name = name;
            ProcessTemplates = new ProjectObjectCollection<RsProcessTemplate>(this);
        }
        public ProjectObjectCollection<RsProcessTemplate> ProcessTemplates { get; }
        public RsProcessTemplate ActiveProcessTemplate { get; set; }
    }

    public class RsProcessTemplate : ProjectObject
    {
        public RsProcessTemplate(string name)
        {
            Name = name;
            InstructionTemplates = new ProjectObjectCollection<RsInstructionTemplate>(this);
        }
        public ProjectObjectCollection<RsInstructionTemplate> InstructionTemplates { get; }
        public IEnumerable<object> Children => InstructionTemplates;
        public MotionType ActiveMotionType { get; set; } = MotionType.Linear;

        public RsInstructionTemplate GetInstructionTemplate(MotionType motionType)
        {
            return InstructionTemplates.FirstOrDefault(t => t.MotionType == motionType);
        }
    }

    public class RsInstructionTemplate : ProjectObject
    {
        public RsInstructionTemplate(string name, MotionType motionType)
        {
            Name = name;
            MotionType = motionType;
        }
        public MotionType MotionType { get; }
        public List<RsInstructionArgument> InstructionArguments { get; } = new List<RsInstructionArgument>();
    }

    public class RsInstructionArgument
    {
        public RsInstructionArgument(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; set; }
    }

    // ---- graphics: kept as plain objects (no renderer) ----

    public class GraphicComponent : ProjectObject
    {
        public Transform Transform { get; } = new Transform();
    }

    public class GraphicComponentGroup : GraphicComponent, IAttachableChild
    {
        public GraphicComponentGroup()
        {
            GraphicComponents = new ProjectObjectCollection<GraphicComponent>(this);
        }
        public ProjectObjectCollection<GraphicComponent> GraphicComponents { get; }
        public IEnumerable<ProjectObject> Children => GraphicComponents;
    }

    public enum DetailLevels { Low, Medium, High }

    public class Material
    {
        public Material(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class MeshFace
    {
        public Material Material { get; set; }
        public List<Vector3> Vertices { get; } = new List<Vector3>();
        public List<Vector3> Normals { get; } = new List<Vector3>();
        public List<int> TriangleIndices { get; } = new List<int>();
    }

    public class MeshBody
    {
        public List<MeshFace> Faces { get; } = new List<MeshFace>();
    }

    public class MeshPart
    {
        public List<MeshBody> Bodies { get; } = new List<MeshBody>();
    }

    public class Mesh
    {
        private readonly Dictionary<DetailLevels, MeshPart> _levels = new Dictionary<DetailLevels, MeshPart>();
        public MeshPart this[DetailLevels level]
        {
            get { _levels.TryGetValue(level, out MeshPart m); return m; }
            set { _levels[level] = value; }
        }
        /// <summary>
        /// Empty in this stub, while in RobotStudio it rebuilds the displayed graphics from the
        /// edited mesh data.
        /// </summary>
        public void Rebuild() { }
    }

    public class Part : GraphicComponent
    {
        public Mesh Mesh { get; } = new Mesh();
        /// <summary>
        /// RobotStudio removes the part's geometry, while this stub only clears the Medium detail
        /// level, so a MeshPart stored under Low or High stays reachable through the Mesh indexer.
        /// </summary>
        public void DeleteGeometry() { Mesh[DetailLevels.Medium] = null; }
    }

    /// <summary>A temporary graphic: what was drawn and where, until deleted.</summary>
    public class TemporaryGraphic
    {
        internal TemporaryGraphicCollection Owner;
        public string Kind { get; internal set; }
        public Matrix4 Matrix { get; internal set; }
        public object Content { get; internal set; }
        public void Delete() { Owner?.Items.Remove(this); Owner = null; }
    }

    public class TemporaryGraphicCollection
    {
        public List<TemporaryGraphic> Items { get; } = new List<TemporaryGraphic>();

        private TemporaryGraphic Add(string kind, Matrix4 matrix, object content)
        {
            var tg = new TemporaryGraphic { Owner = this, Kind = kind, Matrix = matrix, Content = content };
            Items.Add(tg);
            return tg;
        }

        /// <summary>
        /// RobotStudio draws temporary graphics in its graphics view, whereas each Draw method in
        /// this stub only records a kind, a matrix and one value. A frame keeps its size, an arrow
        /// its end point, a circle its radius and a rectangle only its width. The remaining width,
        /// height, radius, length and color arguments are dropped.
        /// </summary>
        public TemporaryGraphic DrawFrame(Matrix4 matrix, double size, double width) { return Add("Frame", matrix, size); }
        public TemporaryGraphic DrawPart(Matrix4 matrix, Part part) { return Add("Part", matrix, part); }
        public TemporaryGraphic DrawMesh(Matrix4 matrix, MeshPart mesh) { return Add("Mesh", matrix, mesh); }
        public TemporaryGraphic DrawText(Vector3 position, string text) { return Add("Text", new Matrix4(position), text); }
        public TemporaryGraphic DrawArrow(Vector3 from, Vector3 to, double radius, double length, Color color)
        {
            return Add("Arrow", new Matrix4(from), to);
        }
        public TemporaryGraphic DrawSurfaceCircle(Matrix4 matrix, double radius, Color color) { return Add("Circle", matrix, radius); }
        public TemporaryGraphic DrawSurfaceRectangle(Matrix4 matrix, double width, double height, Color color) { return Add("Rectangle", matrix, width); }
        public void Clear() { Items.Clear(); }
    }

    /// <summary>Groups changes to the station; the stand-in applies them at once.</summary>
    public class TransientChange : IDisposable
    {
        public TransientChange(bool transient) { }
        public void AddObject(GraphicComponent obj, object parent) { }
        public void Dispose() { }
    }
}
