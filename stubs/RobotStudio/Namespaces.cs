// Stand-in for RobotStudio: namespaces that RS_3DP names in a using directive but takes nothing from,
// and the status bar's breadcrumb control that AddRibbonTab looks for.
namespace ABBInternal.ElementCommands { public class InstructionBreadCrumbBar : System.Windows.Forms.Control { } }
namespace Sp.Agent { internal class NamespaceMarker { } }
namespace ElementCommands { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Controllers.RapidDomain { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Controllers.Forms { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Controllers.FileSystem { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Mechatronics { internal class NamespaceMarker { } }
namespace RobotStudio.Services.RapidLanguage { internal class NamespaceMarker { } }
namespace RobotStudio.Services.Modeling.BuiltIn { internal class NamespaceMarker { } }
namespace RobotStudio.Services.Kinematics { internal class NamespaceMarker { } }
namespace RobotStudio.Services.Controller { internal class NamespaceMarker { } }
