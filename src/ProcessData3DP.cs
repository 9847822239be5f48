using System;
using ABB.Robotics.RobotStudio.Stations;
using System.Linq;

namespace RS_3DP
{
	internal class Data3DP
	{
		internal double X { get; set; } = 0;
		internal double Y { get; set; } = 0;
		internal double Z { get; set; } = 0;
		internal double RX { get; set; } = 0;
		internal double RY { get; set; } = 0;
		internal double RZ { get; set; } = 0;

		internal double ExtruderPos { get; set; } = 0;
		internal double ExtrusionLength { get; set; } = 0;
		internal double Speed { get; set; } = 0;  // TCP speed
		internal int Layer { get; set; } = 0;
		internal double LayerLength { get; set; } = 0;
		internal double LayerHeight { get; set; } = -1;

		internal int Process { get; set; } = 0;

		internal double[] ExtAxes { get; set; } = new double[6];
		internal double[] ExtAxesGcode { get; set; } = new double[6];
		internal bool Zeroing { get; set; } = false;
		internal bool BwdExtruder { get; set; } = false;
		internal bool OrientVector { get; set; } = false;
		internal bool[] FanNo { get; set; } = new bool[13];
		internal int[] FanSpeed { get; set; } = new int[13];
		internal int UserEvent { get; set; } = 0;

		/// <summary>
		/// Copies every field. The arrays are cloned, so the copy never shares ExtAxes,
		/// ExtAxesGcode, FanNo or FanSpeed with the source. Their elements are value types, so the
		/// result is fully independent. data must not be null.
		/// </summary>
		public static Data3DP Clone(Data3DP data)
		{
			Data3DP target = new Data3DP();

			target.X = data.X;
			target.Y = data.Y;
			target.Z = data.Z;
			target.RX = data.RX;
			target.RY = data.RY;
			target.RZ = data.RZ;

			target.ExtruderPos = data.ExtruderPos;
			target.ExtrusionLength = data.ExtrusionLength;
			target.Speed = data.Speed;
			target.Layer = data.Layer;
			target.LayerLength = data.LayerLength;
			target.LayerHeight = data.LayerHeight;

			target.Process = data.Process;
			target.ExtAxes = data.ExtAxes.Clone() as double[];
			target.ExtAxesGcode = data.ExtAxesGcode.Clone() as double[];
			target.Zeroing = data.Zeroing;
			target.BwdExtruder = data.BwdExtruder;
			target.OrientVector = data.OrientVector;
			target.FanNo = data.FanNo.Clone() as bool[];
			target.FanSpeed = data.FanSpeed.Clone() as int[];
			target.UserEvent = data.UserEvent;

			return target;
		}
	}

	internal class Data3DPexternalAxis
	{
		internal RsMechanicalUnit MechUnit { get; set; } = null;
		internal int JointNumber { get; set; } = 0;
		internal JointType JointType { get; set; }
		internal double StartOffset { get; set; } = 0;
		internal double MinMovement { get; set; } = 0;
		internal int CalculationType { get; set; } = 0;
		internal double MinOffset { get; set; } = 0;
		internal double StartInterpolate { get; set; } = 0;
		internal double EndInterpolate { get; set; } = 0;
		internal bool SmoothInterpolation { get; set; } = false;
		internal int GcodeExtAx { get; set; } = 0;

		internal void Clear()
		{
			MechUnit = null;
			JointNumber = 0;
			JointType = JointType.Undefined;
			StartOffset = 0;
			MinMovement = 0;
			CalculationType = 0;
			MinOffset = 0;
			StartInterpolate = 0;
			EndInterpolate = 0;
			SmoothInterpolation = true;
			GcodeExtAx = 0;
		}

		/// <summary>
		/// MechUnit is copied as a reference, so source and copy point to the same mechanical unit.
		/// All other fields are plain values.
		/// </summary>
		public static Data3DPexternalAxis Clone(Data3DPexternalAxis data)
		{
			Data3DPexternalAxis target = new Data3DPexternalAxis()
;

			target.MechUnit = data.MechUnit;
			target.JointNumber = data.JointNumber;
			target.JointType = data.JointType;
			target.StartOffset = data.StartOffset;
			target.MinMovement = data.MinMovement;
			target.CalculationType = data.CalculationType;
			target.MinOffset = data.MinOffset;
			target.StartInterpolate = data.StartInterpolate;
			target.EndInterpolate = data.EndInterpolate;
			target.SmoothInterpolation = data.SmoothInterpolation;
			target.GcodeExtAx = data.GcodeExtAx;

			return target;
		}
	}

	internal class Data3DPextruderAxis
	{
		internal RsMechanicalUnit MechUnit { get; set; } = null;
		internal int JointNumber { get; set; } = 0;
		internal JointType JointType { get; set; }
		internal double ExtruderRotation { get; set; } = 0;
		internal double ExtruderRotationBWD { get; set; } = 0;
		internal double ExtruderRewind { get; set; } = 0;
		internal double ExtruderForward { get; set; } = 0;
		internal double PreDistRewind { get; set; } = 0;
		internal double FlowFactor { get; set; } = 1.0;
		internal double FlowFactorBWD { get; set; } = 1.0;
		internal double E_valuePerMeter { get; set; } = 0;
		internal bool Zeroing { get; set; } = false;
		internal bool DynamicFlow { get; set; } = false;
		internal bool Valid { get; set; } = false;

		internal void Clear()
		{
			MechUnit = null;
			JointNumber = 0;
			JointType = JointType.Undefined;
			ExtruderRotation = 0;
			ExtruderRotationBWD = 0;
			ExtruderRewind = 0;
			ExtruderForward = 0;
			PreDistRewind = 0;
			FlowFactor = 1.0;
			FlowFactorBWD = 1.0;
			E_valuePerMeter = 0.001;
			Zeroing = false;
			DynamicFlow = false;
			Valid = false;
		}
	}

	internal class Data3DPNozzleAxis
	{
		internal RsMechanicalUnit MechUnit { get; set; } = null;
		internal int JointNumber { get; set; } = 0;
		internal JointType JointType { get; set; }
		internal double MaxDistance { get; set; } = 0.2;
		internal double ReorientDistance { get; set; } = 0.02;
		internal double Angle { get; set; } = 0;
		internal bool Aligned { get; set; } = true;
		internal bool Valid { get; set; } = false;

		internal void Clear()
		{
			MechUnit = null;
			JointNumber = 0;
			JointType = JointType.Undefined;
			MaxDistance = 0.2;
			ReorientDistance = 0.02;
			Angle = 0;
			Aligned = true;
			Valid = false;
		}
	}

	internal class Data3DPalignedTargets
	{
		internal double MaxDistance { get; set; } = 0.2;
		internal double ReorientDistance { get; set; } = 0.02;
		internal double Angle { get; set; } = 0;
		internal bool Valid { get; set; } = false;
		internal int TravelVector { get; set; } = 0;
		internal void Clear()
		{
			MaxDistance = 0.2;
			ReorientDistance = 0.02;
			Angle = 0;
			Valid = false;
			TravelVector = 0;
		}
	}

	internal class Data3DP_BF_alignedTargets
	{
		internal bool DynamicOffset { get; set; } = false;
		internal double StopReduce { get; set; } = 0.2;
		internal double StartReduce { get; set; } = 0.02;
		internal double MaxOffsetAngle { get; set; } = 0;
		internal double MinOffsetAngle { get; set; } = 0;
		internal bool Valid { get; set; } = false;
		internal void Clear()
		{
			DynamicOffset = false;
			MaxOffsetAngle = 0;
			MinOffsetAngle = 0;
			StopReduce = 0;
			StartReduce = 0;
			Valid = false;
		}
	}

	internal class Data3DPexternalJoint
	{
		internal RsMechanicalUnit MechUnit { get; set; } = null;
		internal int JointNumber { get; set; } = 0; // start from 0...MechanicalUnit.JointCount
		public override string ToString()
		{
			// No mechanical unit or mechanism yields "undefined" before any joint index is used.
			JointType[] jointType = MechUnit?.Mechanism?.GetJointTypes();
			if (jointType == null)
				return "undefined";
			// An index outside the joint type list keeps Rotational as the shown type.
			JointType jt = JointType.Rotational;
			if (JointNumber < jointType.Length)
				jt = jointType[JointNumber];

			string jointTypeText = "undefined";
			switch (jt)
			{
				case JointType.Rotational:
					jointTypeText = "rotational";
					break;
				case JointType.Linear:
					jointTypeText = "linear";
					break;
			}

			string joint = "";

			if (JointNumber > jointType.Length)
			{
				joint = "IRBPA positioner";
			}
			else
			{
				// Display is one-based: JointNumber 2 shows as "J3", giving e.g. "Unit: J3 (
				// linear )".
				int temp = JointNumber + 1;
				joint = MechUnit.Name + ": J" + temp.ToString() + " ( " + jointTypeText + " )";
			}

			return joint;
		}
	}

	public class Data3DPpathTune
	{
		internal bool DistanceFilter { get; set; } = true;
		internal double DistanceFilterMinDist { get; set; } = 0.001;
		internal double DistanceFilterMaxDist { get; set; } = 5;
		internal bool LinearFilter { get; set; } = false;
		internal double LinearFilterRadius { get; set; } = 100;
		internal bool ProcessOffOnFilter { get; set; } = false;
		internal double ProcessOffOnMinDist { get; set; } = 0.001;
		internal bool DisplacementOnOff { get; set; } = false;
		internal double DisplacementOnDist { get; set; } = 0;
		internal double DisplacementOffDist { get; set; } = 0;
		internal bool MoveToProgOffPoint { get; set; } = true;
		internal bool Wipe { get; set; } = false;
		internal double WipeDist { get; set; } = 0.005;
		internal bool WipeFwd { get; set; } = false; // extrude forward in wipe
		internal bool WipeAll { get; set; } = true;
		internal double WipeZoffset { get; set; } = 0;
		internal double ApproachOffset { get; set; } = 0.05;
		internal double DepartOffset { get; set; } = 0.05;
		/// <summary>
		/// Restores exactly the property initializer values, so both must be kept in step when a
		/// default changes.
		/// </summary>
		internal void Clear()
		{
			DistanceFilter = true;
			DistanceFilterMinDist = 0.001;
			DistanceFilterMaxDist = 5;
			LinearFilter = false;
			LinearFilterRadius = 100;
			ProcessOffOnFilter = false;
			ProcessOffOnMinDist = 0.001;
			DisplacementOnOff = false;
			DisplacementOnDist = 0;
			DisplacementOffDist = 0;
			MoveToProgOffPoint = true;
			Wipe = false;
			WipeDist = 0.005;
			WipeFwd = false;
			WipeAll = true;
			WipeZoffset = 0;
			ApproachOffset = 0.05;
			DepartOffset = 0.05;
		}
	}

	public class Data3DPprocess
	{
		internal string ProcessType { get; set; } = "NA";
		internal string MotionMode { get; set; } = "NA";
		internal string ProcessSpeed { get; set; } = "NA";
		internal string ProcessOnOffZone { get; set; } = "NA";
		internal string ProcessZone { get; set; } = "NA";
		internal string ViaSpeed { get; set; } = "NA";
		internal string ViaZone { get; set; } = "NA";

		internal bool IgnoreDispOff { get; set; } = false;
		internal int FirstLayerSpeed { get; set; } = 100;    // %
		internal bool DynamicSpeed { get; set; } = false;
		internal bool SpeedFromGcode { get; set; } = false;
		internal double MinLayerTime { get; set; } = 0;
		internal double MaxTCPspeed { get; set; } = 0;
		internal double MinTCPspeed { get; set; } = 0;
		internal string WipeSpeed { get; set; } = "NA";
		internal double WipeDelay { get; set; } = 0;
	}

	/// <summary>
	/// Wraps a process definition. The name, speed and zone fields stay "unassigned" until
	/// Valid3DPprocess finds a supported instruction.
	/// </summary>
	internal class Data3DPinstructionTemplate
	{
		internal Data3DPinstructionTemplate(RsProcessDefinition PrintTemplate)
		{
			PrintProcessTemplate = PrintTemplate;
		}
		internal RsProcessDefinition PrintProcessTemplate { get; set; }
		internal RsInstructionTemplate PrintInstructionTemplate { get; set; }
		internal string ProcessName = "unassigned";
		internal string ProcessTemplateName = "unassigned";
		internal string ProcessInstructionName = "unassigned";
		internal string Speed = "unassigned";
		internal string Zone = "unassigned";

		// find the valid 3DP instruction template and check for speed & zone
		internal bool Valid3DPprocess()
		{
			bool valid = false;
			if (PrintProcessTemplate != null)
			{
				RsProcessTemplate pt = PrintProcessTemplate.ActiveProcessTemplate;
				// No active process template means not valid, with all name fields left unchanged.
				if (pt == null) return valid;

				foreach (object c in pt.Children)
				{
					RsInstructionTemplate i = null;
					if (c is RsInstructionTemplate)
					{
						i = c as RsInstructionTemplate;
						// Short-circuit: when the active motion type is linear, every instruction
						// template qualifies and the name prefix is never inspected; otherwise
						// only names starting with "Move" pass.
						if (pt.ActiveMotionType == MotionType.Linear || i.Name.Substring(0, 4) == "Move")
						{
							// Only names listed in ProcessSettings.SupportedProcesses are
							// accepted, and the first one found ends the loop.
							if (ProcessSettings.SupportedProcesses.Contains<string>(i.Name))
							{
								string PC = i.Name.Substring(0, 3);
								// The first three characters pick the display name. An unmatched
								// prefix leaves ProcessName as it was.
								switch (PC)
								{
									case "Arc":
										ProcessName = "Arc";
										break;
									case "Dis":
										ProcessName = "Dispense";
										break;
									case "Ext":
										ProcessName = "Extrude";
										break;

									case "Mov":
										ProcessName = "Move";
										break;
									case "Pri":
										ProcessName = "Dispense lean";
										break;
									case "Cal":
										ProcessName = "Calibrate";
										break;
								}

								// Starts at 1, so argument 0 is never read as Speed or Zone. Empty
								// values keep the earlier text, which is "unassigned" by default.
								for (int n = 1; n < i.InstructionArguments.Count; n++)
								{
									RsInstructionArgument a = i.InstructionArguments[n];
									if (a.Name == "Speed" && !string.IsNullOrEmpty(a.Value)) { Speed = a.Value; }
									if (a.Name == "Zone" && !string.IsNullOrEmpty(a.Value)) { Zone = a.Value; }
								}

								ProcessTemplateName = PrintProcessTemplate.Name;
								ProcessInstructionName = i.Name;
								PrintInstructionTemplate = i;  // for future use
															   // default settings
								PrintProcessTemplate.ActiveProcessTemplate.ActiveMotionType = MotionType.Linear;

								// A match also forces the active template's motion type to Linear,
								// so later calls on the same template take the linear branch
								// above.
								valid = true;
								break;
							}
						}
					}
				}
			}
			return valid;
		}
		// shown on GUI
		public override string ToString()
		{
			string s = ProcessName;
			// Shows only the process name when the template carries the same name, e.g. "Extrude";
			// otherwise e.g. "Extrude (Template: T)".
			if (ProcessTemplateName != ProcessName)
			{
				s = ProcessName + " (Template: " + ProcessTemplateName + ")";
			}

			return s;
		}
	}

	internal class Data3DPextruderHeat
	{
		internal bool Overwrite { get; set; } = false;
		internal int SetpointHeatZone1 { get; set; } = 0;  // Celsius
		internal int SetpointHeatZone2 { get; set; } = 0;  // Celsius
		internal int SetpointHeatZone3 { get; set; } = 0;  // Celsius
		internal int SetpointHeatZone4 { get; set; } = 0;  // Celsius
		internal int MaxDeviation { get; set; } = 10;      // Celsius
		internal int StandStillTimeOut { get; set; } = 10;

		/// <summary>
		/// Resets to the same values as the property initializers.
		/// </summary>
		internal void Clear()
		{
			Overwrite = false;
			SetpointHeatZone1 = 0;
			SetpointHeatZone2 = 0;
			SetpointHeatZone3 = 0;
			SetpointHeatZone4 = 0;
			MaxDeviation = 10;
			StandStillTimeOut = 10;
		}
	}

	internal class Data3DPsetpoint
	{
		internal bool Overwrite { get; set; } = false;
		internal int Layer { get; set; } = 0;
		internal int Zone { get; set; } = 0;
		internal int Value { get; set; } = 0;
		internal int MaxDeviation { get; set; } = 10;

		/// <summary>
		/// Resets to the same values as the property initializers.
		/// </summary>
		internal void Clear()
		{
			Overwrite = false;
			Layer = 0;
			Zone = 0;
			Value = 0;
			MaxDeviation = 10;
		}
	}
}
