// Stand-in for Visual Studio 2008 (a host program that is not rebuilt): the DTE and the VC++
// project engine that 001 creates from their ProgIDs, keeping the toolbox tabs and items and each
// platform's VC++ directories in one state file, $DEVICE_STUB_DIR/visualstudio.xml. "devenv
// /regserver" registers both ProgIDs in the registry, as a .NET COM server is registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.Win32;
using Members = System.Collections.Generic.Dictionary<string, System.Func<object[], object>>;

namespace VisualStudio
{
    internal static class Devenv
    {
        internal const string DteProgID = "VisualStudio.DTE.9.0";
        internal const string VCProgID = "VisualStudio.VCProjectEngine.9.0";

        private static void Main(string[] args)
        {
            if (args.Length > 0 && String.Compare(args[0], "/regserver", true) == 0)
            {
                Register(DteProgID, "{6B5C7B6D-8C3F-4E0A-9D1B-2A1F0C6E5A01}", typeof(Dte));
                Register(VCProgID, "{6B5C7B6D-8C3F-4E0A-9D1B-2A1F0C6E5A02}", typeof(VCEngine));
                Console.WriteLine("Registered " + DteProgID + " and " + VCProgID + ".");
            }
            else
            {
                Console.WriteLine("Usage: devenv /regserver");
            }
        }

        private static void Register(string progID, string clsid, Type type)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progID + @"\CLSID"))
            {
                key.SetValue("", clsid);
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid + @"\InprocServer32"))
            {
                key.SetValue("", "mscoree.dll");
                key.SetValue("Class", type.FullName);
                key.SetValue("Assembly", type.Assembly.FullName);
                key.SetValue("CodeBase", new Uri(type.Assembly.Location).AbsoluteUri);
            }
        }
    }

    /// <summary>
    /// The IDE's lasting state: toolbox tabs with their items, and the VC++ directories of each
    /// device platform.
    /// </summary>
    internal static class State
    {
        private static string FileName
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("DEVICE_STUB_DIR");
                return Path.Combine(String.IsNullOrEmpty(dir) ? "/tmp/device-stubs" : dir, "visualstudio.xml");
            }
        }

        internal static XElement Load()
        {
            if (File.Exists(FileName))
            {
                return XElement.Load(FileName);
            }
            XElement state = new XElement("VisualStudio", new XElement("Toolbox"));
            foreach (string platform in new[] { "Pocket PC 2003 (ARMV4)", "Smartphone 2003 (ARMV4)",
                "Windows Mobile 5.0 Pocket PC SDK (ARMV4I)", "Windows Mobile 6 Professional SDK (ARMV4I)" })
            {
                state.Add(new XElement("Platform", new XAttribute("Name", platform),
                    new XAttribute("Include", @"$(VCInstallDir)ce\include"), new XAttribute("Library", @"$(VCInstallDir)ce\lib")));
            }
            return state;
        }

        internal static void Save(XElement state)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            state.Save(FileName);
        }
    }

    /// <summary>
    /// The DTE: the solution, the toolbox window and the VC++ directories property.
    /// </summary>
    public class Dte : DTE
    {
        private readonly XElement state = State.Load();
        private readonly List<Project> projects = new List<Project>();

        private Solution solution;

        public Solution Solution
        {
            get
            {
                // Solution.Create here only creates the destination folder and ignores the
                // solution name, where the real DTE creates an empty solution. AddFromTemplate
                // ignores the template, the destination and the Exclusive flag; it writes no files
                // and only adds a project with the given name to an in-memory list.
                return solution ?? (solution = Automation.Create<Solution>(new Members
                {
                    ["Create"] = a => Directory.CreateDirectory((string)a[0]),
                    ["GetProjectTemplate"] = a => Path.Combine("ProjectTemplates", (string)a[1], (string)a[0]),
                    ["AddFromTemplate"] = a => AddProject((string)a[2]),
                    ["get_Projects"] = a => Automation.Create<Projects>(new Members
                    {
                        ["GetEnumerator"] = b => projects.ToList().GetEnumerator(),
                        ["get_Count"] = b => projects.Count,
                    }),
                    ["Close"] = a => { projects.Clear(); return null; },
                }));
            }
        }

        private Project AddProject(string name)
        {
            Dictionary<string, Property> settings = new Dictionary<string, Property>();
            // Any name asked of this configuration yields a property, created with a null value on
            // first use and then kept under that name, where the real Properties.Item throws for a
            // name the configuration does not have.
            Properties properties = Automation.Create<Properties>(new Members
            {
                ["Item"] = a => settings.ContainsKey((string)a[0]) ? settings[(string)a[0]] : (settings[(string)a[0]] = Setting(null)),
            });
            Configuration configuration = Automation.Create<Configuration>(new Members { ["get_Properties"] = a => properties });
            ConfigurationManager manager = Automation.Create<ConfigurationManager>(new Members { ["get_ActiveConfiguration"] = a => configuration });
            Project project = Automation.Create<Project>(new Members
            {
                ["get_Name"] = a => name,
                ["get_ConfigurationManager"] = a => manager,
            });
            projects.Add(project);
            return project;
        }

        private static Property Setting(object initial)
        {
            object value = initial;
            return Automation.Create<Property>(new Members
            {
                ["get_Value"] = a => value,
                ["set_Value"] = a => value = a[0],
            });
        }

        public Windows Windows
        {
            get
            {
                return Automation.Create<Windows>(new Members
                {
                    ["Item"] = a => (string)a[0] == Constants.vsWindowKindToolbox
                        ? Automation.Create<Window>(new Members { ["get_Object"] = b => ToolBox() })
                        : throw new ArgumentException("No window " + a[0]),
                });
            }
        }

        private ToolBox ToolBox()
        {
            XElement toolbox = state.Element("Toolbox");
            return Automation.Create<ToolBox>(new Members
            {
                ["get_ToolBoxTabs"] = a => Automation.Create<ToolBoxTabs>(new Members
                {
                    ["Item"] = b => Tab(toolbox.Elements("Tab").FirstOrDefault(t => (string)t.Attribute("Name") == (string)b[0])
                        ?? throw new ArgumentException("No toolbox tab " + b[0])),
                    ["Add"] = b =>
                    {
                        XElement tab = new XElement("Tab", new XAttribute("Name", (string)b[0]));
                        toolbox.Add(tab);
                        State.Save(state);
                        return Tab(tab);
                    },
                    ["get_Count"] = b => toolbox.Elements("Tab").Count(),
                }),
            });
        }

        private ToolBoxTab Tab(XElement tab)
        {
            // Activate does nothing here, where the real tab is selected in the toolbox window;
            // ToolBoxItems.Add reads its second argument as a file path and ignores the format
            // argument.
            return Automation.Create<ToolBoxTab>(new Members
            {
                ["get_Name"] = a => (string)tab.Attribute("Name"),
                ["Activate"] = a => null,
                ["Delete"] = a => { tab.Remove(); State.Save(state); return null; },
                ["get_ToolBoxItems"] = a => Automation.Create<ToolBoxItems>(new Members
                {
                    // A component is an assembly the IDE can load; its paths, as on Windows, ignore case.
                    ["Add"] = b => ExistsIgnoringCase((string)b[1])
                        ? (object)Item(tab, (string)b[0], (string)b[1])
                        : throw new ArgumentException("Cannot load " + b[1]),
                    ["get_Count"] = b => tab.Elements("Item").Count(),
                }),
            });
        }

        private static bool ExistsIgnoringCase(string path)
        {
            string found = Path.GetPathRoot(path);
            foreach (string part in path.Substring(found.Length).Split(Path.DirectorySeparatorChar))
            {
                found = Directory.Exists(found) ? Directory.GetFileSystemEntries(found)
                    .FirstOrDefault(e => String.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) : null;
                if (found == null) return false;
            }
            return File.Exists(found);
        }

        private ToolBoxItem Item(XElement tab, string name, string path)
        {
            tab.Add(new XElement("Item", new XAttribute("Name", name), new XAttribute("Path", path)));
            State.Save(state);
            return Automation.Create<ToolBoxItem>(new Members { ["get_Name"] = a => name });
        }

        /// <summary>
        /// The VC++ directories: "platform|directories|platform|directories...".
        /// </summary>
        public Properties get_Properties(string Category, string Page)
        {
            if (Category != "Projects" || Page != "VCDirectories")
            {
                throw new ArgumentException("No properties " + Category + "/" + Page);
            }
            // Only Projects/VCDirectories is supported and any other page throws. The property
            // returned is detached, so setting its Value writes nothing to visualstudio.xml,
            // unlike the real option, whose new value takes effect in the IDE; here only
            // VCPlatform.CommitChanges stores directories.
            return Automation.Create<Properties>(new Members
            {
                ["Item"] = a => Setting(String.Join("|", State.Load().Elements("Platform")
                    .SelectMany(p => new[] { (string)p.Attribute("Name"), (string)p.Attribute((string)a[0] == "IncludeDirectories" ? "Include" : "Library") }))),
            });
        }

        /// <summary>
        /// Quit does nothing here, where the real DTE closes the IDE.
        /// </summary>
        public void Quit()
        {
        }

        // The members 001 never calls.
        public string Name => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        public string Version => throw new NotImplementedException();
        public object CommandBars => throw new NotImplementedException();
        public Events Events => throw new NotImplementedException();
        public AddIns AddIns => throw new NotImplementedException();
        public Window MainWindow => throw new NotImplementedException();
        public Window ActiveWindow => throw new NotImplementedException();
        public vsDisplay DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Commands Commands => throw new NotImplementedException();
        public SelectedItems SelectedItems => throw new NotImplementedException();
        public string CommandLineArguments => throw new NotImplementedException();
        public bool get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public DTE DTE => this;
        public int LocaleID => throw new NotImplementedException();
        public WindowConfigurations WindowConfigurations => throw new NotImplementedException();
        public Documents Documents => throw new NotImplementedException();
        public Document ActiveDocument => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public StatusBar StatusBar => throw new NotImplementedException();
        public string FullName => throw new NotImplementedException();
        public bool UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObjectExtenders ObjectExtenders => throw new NotImplementedException();
        public Find Find => throw new NotImplementedException();
        public vsIDEMode Mode => throw new NotImplementedException();
        public ItemOperations ItemOperations => throw new NotImplementedException();
        public UndoContext UndoContext => throw new NotImplementedException();
        public Macros Macros => throw new NotImplementedException();
        public object ActiveSolutionProjects => throw new NotImplementedException();
        public DTE MacrosIDE => throw new NotImplementedException();
        public string RegistryRoot => throw new NotImplementedException();
        public DTE Application => this;
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public SourceControl SourceControl => throw new NotImplementedException();
        public bool SuppressUI { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Debugger Debugger => throw new NotImplementedException();
        public string Edition => throw new NotImplementedException();
        public object GetObject(string Name) => throw new NotImplementedException();
        public Window OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public void ExecuteCommand(string CommandName, string CommandArgs = "") => throw new NotImplementedException();
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        public string SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
    }

    /// <summary>
    /// The VC++ project engine: the device platforms and their directories.
    /// </summary>
    public class VCEngine : VCProjectEngine
    {
        public object Platforms
        {
            get
            {
                List<VCPlatform> platforms = State.Load().Elements("Platform").Select(Platform).ToList();
                return Automation.Create<IVCCollection>(new Members
                {
                    ["GetEnumerator"] = a => platforms.GetEnumerator(),
                    ["get_Count"] = a => platforms.Count,
                });
            }
        }

        private static VCPlatform Platform(XElement platform)
        {
            string name = (string)platform.Attribute("Name");
            string include = (string)platform.Attribute("Include");
            string library = (string)platform.Attribute("Library");
            return Automation.Create<VCPlatform>(new Members
            {
                ["get_Name"] = a => name,
                ["get_IncludeDirectories"] = a => include,
                ["set_IncludeDirectories"] = a => include = (string)a[0],
                ["get_LibraryDirectories"] = a => library,
                ["set_LibraryDirectories"] = a => library = (string)a[0],
                ["CommitChanges"] = a =>
                {
                    XElement state = State.Load();
                    XElement stored = state.Elements("Platform").First(p => (string)p.Attribute("Name") == name);
                    stored.SetAttributeValue("Include", include);
                    stored.SetAttributeValue("Library", library);
                    State.Save(state);
                    return null;
                },
            });
        }

        // The members 001 never calls.
        public bool BuildLogging { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool BuildTiming { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool PerformanceLogging { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object Events => throw new NotImplementedException();
        public object Projects => throw new NotImplementedException();
        public object PropertySheets => throw new NotImplementedException();
        public bool ShowEnvironmentInBuildLog { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string ToolFileSearchPaths { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object ToolFiles => throw new NotImplementedException();
        public bool ValidateSchemas { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsSystemInclude(string Include) => throw new NotImplementedException();
        public object CreateProject(string projectName) => throw new NotImplementedException();
        public object LoadProject(string projectName) => throw new NotImplementedException();
        public void RemoveProject(object project) => throw new NotImplementedException();
        public object LoadPropertySheet(string bstrName) => throw new NotImplementedException();
        public object CreatePropertySheet(string Name) => throw new NotImplementedException();
        public void RemovePropertySheet(object PropertySheet) => throw new NotImplementedException();
        public string Evaluate(string In) => throw new NotImplementedException();
        public void AddFakeProps(int idStart, int idEnd, int idOffset) => throw new NotImplementedException();
        public VCToolFile LoadToolFile(string File) => throw new NotImplementedException();
        public VCToolFile CreateToolFile(string Name) => throw new NotImplementedException();
        public int WaitForMultipleHandles(uint timeout, Array saHandles) => throw new NotImplementedException();
        public IVCProjectBuildService GetVCProjectBuildService(string pszProjectFullPath, string pszProjectUniqueName, ref Guid guidProject, object pHierarchy) => throw new NotImplementedException();
    }
}
