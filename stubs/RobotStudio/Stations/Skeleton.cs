// Stand-in for RobotStudio (ABB.Robotics.RobotStudio.Stations): skeleton, filled below.
namespace ABB.Robotics.RobotStudio.Stations
{
}
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
}
namespace ABB.Robotics.RobotStudio
{
}
namespace ABB.Robotics.RobotStudio.Environment
{
}
namespace ABB.Robotics.RobotStudio.Controllers
{
}
namespace RobotStudio.Services.RobApi
{
}
namespace Sp.Agent { class _P {} }
namespace ABBInternal.ElementCommands { public class InstructionBreadCrumbBar : System.Windows.Forms.Control {} }
namespace ElementCommands { class _P {} }
namespace ABB.Robotics.RobotStudio.Controllers.RapidDomain { class _P {} }
namespace ABB.Robotics.RobotStudio.Controllers.Forms { class _P {} }
namespace ABB.Robotics.RobotStudio.Controllers.FileSystem { class _P {} }
namespace ABB.Robotics.RobotStudio.Mechatronics { class _P {} }
namespace RobotStudio.Services.RapidLanguage { class _P {} }
namespace RobotStudio.Services.Modeling.BuiltIn { class _P {} }
namespace RobotStudio.Services.Kinematics { class _P {} }
namespace RobotStudio.Services.Controller { class _P {} }
