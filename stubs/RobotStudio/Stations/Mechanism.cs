// Stand-in for RobotStudio (ABB.Robotics.RobotStudio.Stations): mechanisms, mechanical units and the simulator,
// written from RS_3DP's callers. Plain forward kinematics: base frame x the joint motions (prismatic along /
// rotational about each joint's axis); joint values in metres and radians.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public enum JointType { Rotational, Linear, Undefined }

    public enum MechanismType { Undefined, Robot, TransportTrolley, Positioner, Tool }

    public class Joint
    {
        public Joint(JointType type, Vector3 axis, Vector3 offset, double min, double max)
        {
            Type = type; Axis = axis; Offset = offset; Min = min; Max = max;
        }
        public JointType Type { get; }
        /// <summary>Joint axis in the frame of the previous link.</summary>
        public Vector3 Axis { get; }
        /// <summary>Position of the joint in the frame of the previous link.</summary>
        public Vector3 Offset { get; }
        public double Min { get; }
        public double Max { get; }
        public double Value { get; set; }

        public Matrix4 Motion(double value)
        {
            Matrix4 m = new Matrix4(Offset);
            if (Type == JointType.Linear) m.t = m.t + Axis.Normalized() * value;
            else m.Rotate(Offset, Axis, value);
            return m;
        }
    }

    public class Flange
    {
        private readonly Mechanism _mechanism;
        internal Flange(Mechanism mechanism) { _mechanism = mechanism; }
        public Matrix4 GlobalMatrix => _mechanism.Transform.GlobalMatrix * _mechanism.FlangeMatrix(_mechanism.GetJointValues());
        public GraphicComponent Link => _mechanism.Links.LastOrDefault();
    }

    /// <summary>A link of a mechanism; things attached to it follow it.</summary>
    public class Link : GraphicComponent, IAttachableParent
    {
        public List<IAttachableChild> Attached { get; } = new List<IAttachableChild>();
        public void Attach(IAttachableChild child, bool mount, Matrix4 offset) { Attached.Add(child); }
    }

    public class Mechanism : GraphicComponent
    {
        public Mechanism(string name, MechanismType type)
        {
            Name = name;
            MechanismType = type;
            GraphicComponents = new ProjectObjectCollection<GraphicComponent>(this);
        }

        public MechanismType MechanismType { get; }
        public List<Joint> Joints { get; } = new List<Joint>();
        public List<Link> Links { get; } = new List<Link>();
        public ProjectObjectCollection<GraphicComponent> GraphicComponents { get; }
        /// <summary>Flange relative to the last joint.</summary>
        public Vector3 FlangeOffset { get; set; }

        public void AddJoint(JointType type, Vector3 axis, Vector3 offset, double min, double max)
        {
            Joints.Add(new Joint(type, axis, offset, min, max));
            Links.Add(new Link { Name = Name + "_Link" + Joints.Count });
        }

        public int NumActiveJoints => Joints.Count;
        public int[] GetActiveJoints() { return Enumerable.Range(1, Joints.Count).ToArray(); }
        public JointType[] GetJointTypes() { return Joints.Select(j => j.Type).ToArray(); }
        public double[] GetJointValues() { return Joints.Select(j => j.Value).ToArray(); }

        public void GetJointLimits(out double[] min, out double[] max)
        {
            min = Joints.Select(j => j.Min).ToArray();
            max = Joints.Select(j => j.Max).ToArray();
        }

        public bool SetJointValues(double[] values, bool notify)
        {
            for (int i = 0; i < Joints.Count && i < values.Length; i++) Joints[i].Value = values[i];
            return true;
        }

        /// <summary>Frame of joint 'count' (after count joint motions), relative to the base.</summary>
        public Matrix4 JointFrame(double[] values, int count)
        {
            Matrix4 m = Matrix4.Identity;
            for (int i = 0; i < count && i < Joints.Count; i++) m = m * Joints[i].Motion(values[i]);
            return m;
        }

        public Matrix4 FlangeMatrix(double[] values)
        {
            Matrix4 m = JointFrame(values, Joints.Count);
            m.TranslateLocal(FlangeOffset);
            return m;
        }

        /// <summary>Frame of a joint at the zero position, relative to the base, its z along the joint axis.</summary>
        public Matrix4 GetCalibrationPosition(int joint)
        {
            Matrix4 m = JointFrame(new double[Joints.Count], joint);
            Vector3 axis = (m.UpperLeft * Joints[joint].Axis).Normalized();
            Vector3 x = axis.Normal();
            return new Matrix4(x, axis.Cross(x), axis, m.MultiplyPoint(Joints[joint].Offset));
        }
        public Flange[] GetFlanges() { return new[] { new Flange(this) }; }
        public Flange GetFlange(int index) { return GetFlanges()[index]; }

        public bool GetParentLink(int joint, out GraphicComponent link)
        {
            link = joint >= 1 && joint <= Links.Count ? Links[joint - 1] : null;
            return link != null;
        }

        /// <summary>
        /// Joint values that put the flange at the given frame (relative to the base), or null when out of reach.
        /// Solves the plain robot: three prismatic joints (x, y, z) then three rotational (z, y, x).
        /// </summary>
        public double[] InverseKinematics(Matrix4 flange)
        {
            if (Joints.Count != 6) return null;
            Vector3 euler = flange.EulerZYX;
            double[] q = new double[6];
            q[3] = euler.z; q[4] = euler.y; q[5] = euler.x;
            Matrix4 wrist = JointFrame(new double[] { 0, 0, 0, q[3], q[4], q[5] }, 6);
            wrist.TranslateLocal(FlangeOffset);
            Vector3 p = flange.t - wrist.t;
            q[0] = p.x; q[1] = p.y; q[2] = p.z;
            for (int i = 0; i < 6; i++)
                if (q[i] < Joints[i].Min - 1e-9 || q[i] > Joints[i].Max + 1e-9) return null;
            return q;
        }
    }

    public enum MechanicalUnitType { Undefined, Robot, Positioner, Device, Tool, Independent, IRBP }

    public enum MechanicalUnitActivationMode { Activated, Deactivated }

    public class RsMechanicalUnit : ProjectObject
    {
        public RsMechanicalUnit(string name, MechanicalUnitType type, Mechanism mechanism)
        {
            Name = name;
            MechanicalUnitType = type;
            Mechanism = mechanism;
        }

        public MechanicalUnitType MechanicalUnitType { get; }
        public Mechanism Mechanism { get; }
        public MechanicalUnitActivationMode ActivationMode { get; set; }
        /// <summary>RAPID logical axis numbers of the joints (7..12 for external axes).</summary>
        public int[] LogicalAxes { get; set; }
        public RsMechanicalUnit BaseFrameMovedBy { get; private set; }

        /// <summary>The base frame; it follows the flange of the unit that moves it.</summary>
        public Transform BaseFrame => Mechanism.Transform;

        public int[] GetActiveJoints() { return Mechanism.GetActiveJoints(); }
        public int[] GetLogicalAxis() { return LogicalAxes ?? Enumerable.Range(1, Mechanism.NumActiveJoints).ToArray(); }
        public RsMechanicalUnit GetBaseFrameMovedBy() { return BaseFrameMovedBy; }

        public void SetBaseFrameMovedBy(RsMechanicalUnit unit)
        {
            BaseFrameMovedBy = unit;
            Mechanism.Transform.ParentMatrix = () => unit.Mechanism.GetFlange(0).GlobalMatrix;
        }
    }

    public enum SimulationState { Stopped, Starting, Started, Running, Paused, Completed }

    /// <summary>The simulator: running it walks the active task's robot through its path targets, one per tick.</summary>
    public static class Simulator
    {
        public static SimulationState State { get; private set; } = SimulationState.Completed;
        public static bool FullSpeed { get; set; }
        /// <summary>Simulation time in ms (ProcessTrace sums its steps against its "Redraw Rate (ms)").</summary>
        public static double CurrentTime { get; private set; }
        public static double TimeStep { get; set; } = 24;
        public static event EventHandler StateChanged;
        public static event EventHandler Tick;

        private static void SetState(SimulationState state)
        {
            State = state;
            StateChanged?.Invoke(null, EventArgs.Empty);
        }

        public static Task PauseAsync() { if (State == SimulationState.Running) SetState(SimulationState.Paused); return Task.FromResult(0); }
        public static Task ResumeAsync() { if (State == SimulationState.Paused) SetState(SimulationState.Running); return Task.FromResult(0); }

        /// <summary>Runs the whole simulation: each move instruction of the active task's paths is one tick.</summary>
        public static void Run()
        {
            RsTask task = Station.ActiveStation?.ActiveTask;
            CurrentTime = 0;
            SetState(SimulationState.Starting);
            SetState(SimulationState.Running);
            if (task != null)
            {
                foreach (RsPathProcedure path in task.PathProcedures.ToList())
                    foreach (RsMoveInstruction mi in path.Instructions.OfType<RsMoveInstruction>().ToList())
                    {
                        RsRobTarget rt = mi.GetToRobTarget();
                        RsTarget target = task.Targets.FirstOrDefault(t => t.RobTarget == rt);
                        if (target != null) ControllerHelper.MoveTo(task, target);
                        CurrentTime += TimeStep;
                        Tick?.Invoke(null, EventArgs.Empty);
                    }
            }
            SetState(SimulationState.Stopped);
            SetState(SimulationState.Completed);
        }
    }

    public static class ControllerHelper
    {
        public static Task CommitJointValues(Mechanism mechanism) { return Task.FromResult(0); }

        /// <summary>Joint values that reach the target with the task's tool, or null.</summary>
        public static double[] Solve(RsTask task, RsTarget target)
        {
            Mechanism robot = task.Mechanism;
            Matrix4 tcp = task.ActiveTool?.Frame.Matrix ?? Matrix4.Identity;
            Matrix4 flangeWorld = target.GlobalMatrix * tcp.Inverse();
            return robot.InverseKinematics(robot.Transform.GlobalMatrix.Inverse() * flangeWorld);
        }

        public static bool MoveTo(RsTask task, RsTarget target)
        {
            double[] q = Solve(task, target);
            if (q != null) task.Mechanism.SetJointValues(q, true);
            return q != null;
        }
    }
}
