// Stand-in for RobotStudio (controllers, ABB.Robotics.RobotStudio.Controllers and RobotStudio.Services.RobApi),
// written from RS_3DP's callers. A controller is a system folder on local disk: "(HOME$)/..." paths of the file
// transfer map onto <SystemPath>/HOME/...; RAPID data is a dictionary of symbol values; loading a module reads its
// file, records it as loaded in its task and takes its data declarations into the dictionary. No network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ABB.Robotics.RobotStudio.Controllers;
using RobotStudio.Services.RobApi;

namespace ABB.Robotics.RobotStudio.Stations
{
    public class ControllerConnection
    {
        public ControllerConnection(RobControllerConnection robConnection) { RobConnection = robConnection; }
        public object RobConnection { get; }
    }

    public class RsIrc5Controller : ProjectObject
    {
        public RsIrc5Controller(string name, string systemPath)
        {
            Name = name;
            SystemPath = systemPath;
            Tasks = new ProjectObjectCollection<RsTask>(this);
            MechanicalUnits = new ProjectObjectCollection<RsMechanicalUnit>(this);
            Connection = new RobControllerConnection(this);
            ControllerConnection = new ControllerConnection(Connection);
        }
        public string SystemPath { get; }
        public ProjectObjectCollection<RsTask> Tasks { get; }
        public ProjectObjectCollection<RsMechanicalUnit> MechanicalUnits { get; }
        public RobControllerConnection Connection { get; }
        public ControllerConnection ControllerConnection { get; }

        public RsMechanicalUnit[] FindMechanicalUnitsByMechanism(Mechanism mechanism)
        {
            return MechanicalUnits.Where(m => m.Mechanism == mechanism).ToArray();
        }
    }
}

namespace ABB.Robotics.RobotStudio.Controllers
{
    public class ControllerObjectReference
    {
        public ControllerObjectReference(RobControllerConnection connection, bool isStationController)
        {
            RobControllerConnection = connection;
            IsStationController = isStationController;
        }
        public bool IsStationController { get; }
        public RobControllerConnection RobControllerConnection { get; }
        public override string ToString() { return RobControllerConnection.Name; }
    }

    public class ControllerReferenceCollection : Collection<ControllerObjectReference> { }

    /// <summary>The controllers the host knows: the station's virtual ones and others it is connected to.</summary>
    public static class ControllerManager
    {
        public static ControllerReferenceCollection ControllerReferences { get; } = new ControllerReferenceCollection();
    }
}

namespace RobotStudio.Services.RobApi
{
    using ABB.Robotics.RobotStudio.Stations;

    public enum RobMastershipResource { Edit, Motion }
    public enum RobRapidLoadMode { Add, Replace }

    public class RobFileInfo
    {
        public RobFileInfo(string name, bool isDirectory) { Name = name; IsDirectory = isDirectory; }
        public string Name { get; }
        public bool IsDirectory { get; }
    }

    public interface IRobFileTransfer
    {
        Task<RobFileInfo[]> ListDirectory(string path);
        Task<bool> DirectoryExists(string path);
        Task<bool> FileExists(string path);
        Task RemoveDirectoryRecursive(string path);
        Task PutDirectory(string localPath, string remotePath);
        Task GetDirectory(string remotePath, string localPath);
    }

    public class RobMastershipInfo
    {
        public bool HeldByMe { get; set; }
    }

    public class RobMastership
    {
        /// <summary>
        /// A fixed answer: this stub always reports mastership as held by this client, where
        /// RobotStudio asks the controller who holds it.
        /// </summary>
        public Task<RobMastershipInfo> GetInfo(RobMastershipResource resource)
        {
            return Task.FromResult(new RobMastershipInfo { HeldByMe = true });
        }
    }

    /// <summary>Mastership is always granted here.</summary>
    public class RobMastershipHelper
    {
        public Task ExecuteWithResourceAsync(RobMastershipResource resource, Func<Task> action, bool wait = true)
        {
            return action();
        }
    }

    public class RobData
    {
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        private static string Key(string uri) { return uri.TrimStart('/'); }

        public Task<string> GetValue(string uri)
        {
            if (!Values.TryGetValue(Key(uri), out string value)) throw new KeyNotFoundException("RAPID symbol not found: " + uri);
            return Task.FromResult(value);
        }

        public Task<string> TryGetValue(string uri)
        {
            Values.TryGetValue(Key(uri), out string value);
            return Task.FromResult(value);
        }
    }

    public class RobMotion
    {
        private readonly RsIrc5Controller _controller;
        internal RobMotion(RsIrc5Controller controller) { _controller = controller; }

        /// <summary>The mechanical units that the task moves beside its robot.</summary>
        public Task<string[]> GetMechUnits(string task)
        {
            Mechanism robot = _controller.Tasks[task]?.Mechanism;
            return Task.FromResult(_controller.MechanicalUnits.Where(m => m.Mechanism != robot).Select(m => m.Name).ToArray());
        }

        public Task<string> GetTool(string mechUnit)
        {
            RsTask task = _controller.Tasks.FirstOrDefault(t => _controller.FindMechanicalUnitsByMechanism(t.Mechanism).Any(m => m.Name == mechUnit));
            return Task.FromResult(task?.ActiveTool?.Name);
        }
    }

    public class RobRapid
    {
        private readonly RobControllerConnection _connection;
        internal RobRapid(RobControllerConnection connection) { _connection = connection; }

        /// <summary>Modules loaded in each task: task name -> module name -> module text.</summary>
        public Dictionary<string, Dictionary<string, string>> LoadedModules { get; } = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The replace flag is ignored here, so a module of the same name in the task is always
        /// overwritten, whereas a controller refuses a duplicate module name unless replace is
        /// requested.
        /// </summary>
        public Task LoadModuleFileEx(string task, string filePath, bool replace)
        {
            Load(task, File.ReadAllText(filePath));
            return Task.FromResult(0);
        }

        /// <summary>
        /// The mode is ignored as well, so Add acts like Replace.
        /// </summary>
        public Task LoadModuleFromController(string task, string controllerPath, RobRapidLoadMode mode)
        {
            Load(task, File.ReadAllText(_connection.LocalPath(controllerPath)));
            return Task.FromResult(0);
        }

        private void Load(string task, string text)
        {
            Match m = Regex.Match(text, @"^\s*MODULE\s+(\w+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (!m.Success) throw new InvalidOperationException("Not a RAPID module.");
            string module = m.Groups[1].Value;
            if (!LoadedModules.ContainsKey(task)) LoadedModules[task] = new Dictionary<string, string>();
            LoadedModules[task][module] = text;
            // Only declarations with an initial value become RobData entries, so an uninitialised
            // variable reads as null or KeyNotFoundException here, while RAPID starts such data at
            // a default value, such as 0 for num.
            foreach (Match d in DataDeclarations(text))
                if (d.Groups["value"].Success)
                    _connection.RobData.Values[string.Format("RAPID/{0}/{1}/{2}", task, module, d.Groups["name"].Value)] = d.Groups["value"].Value;
        }

        /// <summary>The data declarations of a module: groups type, name and (when initialised) value.</summary>
        public static IEnumerable<Match> DataDeclarations(string moduleText)
        {
            return Regex.Matches(moduleText, @"^\s*(?:LOCAL\s+)?(?:PERS|VAR|CONST)\s+(?<type>\w+)\s+(?<name>\w+)\s*(?:\{[^}]*\})?\s*(?::=\s*(?<value>.+?)\s*)?;",
                RegexOptions.Multiline).Cast<Match>();
        }
    }

    /// <summary>The connection to a controller whose system folder is a local folder.</summary>
    public class RobControllerConnection : IRobFileTransfer
    {
        private readonly RsIrc5Controller _controller;

        public RobControllerConnection(RsIrc5Controller controller)
        {
            _controller = controller;
            RobData = new RobData();
            Rapid = new RobRapid(this);
            Motion = new RobMotion(controller);
        }

        public string Name => _controller.Name;
        public RsIrc5Controller Controller => _controller;
        public bool IsConnected { get; set; } = true;
        public IRobFileTransfer FileTransfer => this;
        public RobData RobData { get; }
        public RobRapid Rapid { get; }
        public RobMotion Motion { get; }
        public RobMastership Mastership { get; } = new RobMastership();
        public RobMastershipHelper MastershipHelper { get; } = new RobMastershipHelper();

        /// <summary>Maps "(HOME$)/a/b" onto SystemPath/HOME/a/b.</summary>
        public string LocalPath(string path)
        {
            string rest = path.Replace("(HOME$)", "").Replace('\\', '/').Trim('/');
            string home = Path.Combine(_controller.SystemPath, "HOME");
            return rest.Length == 0 ? home : Path.Combine(home, rest.Replace('/', Path.DirectorySeparatorChar));
        }

        Task<RobFileInfo[]> IRobFileTransfer.ListDirectory(string path)
        {
            var dir = new DirectoryInfo(LocalPath(path));
            return Task.FromResult(dir.GetFileSystemInfos()
                .Select(i => new RobFileInfo(i.Name, (i.Attributes & FileAttributes.Directory) != 0)).ToArray());
        }

        Task<bool> IRobFileTransfer.DirectoryExists(string path) { return Task.FromResult(Directory.Exists(LocalPath(path))); }
        Task<bool> IRobFileTransfer.FileExists(string path) { return Task.FromResult(File.Exists(LocalPath(path))); }

        Task IRobFileTransfer.RemoveDirectoryRecursive(string path)
        {
            Directory.Delete(LocalPath(path), true);
            return Task.FromResult(0);
        }

        Task IRobFileTransfer.PutDirectory(string localPath, string remotePath)
        {
            CopyDirectory(localPath, LocalPath(remotePath));
            return Task.FromResult(0);
        }

        Task IRobFileTransfer.GetDirectory(string remotePath, string localPath)
        {
            CopyDirectory(LocalPath(remotePath), localPath);
            return Task.FromResult(0);
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (string d in Directory.GetDirectories(from)) CopyDirectory(d, Path.Combine(to, Path.GetFileName(d)));
        }
    }
}
