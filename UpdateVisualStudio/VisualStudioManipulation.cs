/*
 * Command-line tool that adds SDK components to, or removes them from, a Visual Studio automation
 * instance and, on install, adds SDK include and library folders to the Visual C++ directory
 * settings. Main prints the tool's name and version and reads an optional /uninstall switch.
 * AddSDKtoVisualStudio wraps all COM work between registering and revoking a retrying OLE message
 * filter. Install first gathers component paths from framework registry keys into a shared list,
 * opens a temporary solution, and rebuilds a toolbox tab from that list. It then appends
 * per-platform folders, read from the SDK's registry keys, to each Visual C++ platform's
 * directories. Uninstall deletes only the toolbox tab.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Microsoft.Win32;
using Microsoft.VisualStudio.VCProjectEngine;

namespace UpdateVisualStudio
{
    /// <summary>
    /// Holds only static members; the two ProgID fields are its only shared state.
    /// </summary>
    class VisualStudioManipulation
    {
        /// <summary>
        /// Resolved by GetTypeFromProgID in GetDTEInstance; a null type is treated as Visual Studio
        /// not being installed.
        /// </summary>
        private static string VSProgID = "VisualStudio.DTE.9.0";
        /// <summary>
        /// Resolved the same way in UpdateVCDirectories; a null type skips the VC++ directories
        /// step.
        /// </summary>
        private static string VCProgID = "VisualStudio.VCProjectEngine.9.0";

        /// <summary>
        /// Chooses which pair of framework registry roots FindFrameworkRegistryKey probes.
        /// </summary>
        private enum DotNetFrameworkTypes
        {
            CF, // Compact Framework
            FF  // Full Framework
        }

        /// <summary>
        /// The thread must be single-threaded apartment, because CoRegisterMessageFilter installs a
        /// filter only for STA threads.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Tell the user what program we are running.
                Assembly AssemblyInfo = Assembly.GetExecutingAssembly();
                System.Console.WriteLine(AssemblyInfo.GetName().Name + " v" +
                                 AssemblyInfo.GetName().Version.Major + "." +
                                 AssemblyInfo.GetName().Version.Minor + "." +
                                 AssemblyInfo.GetName().Version.Build + "." +
                                 AssemblyInfo.GetName().Version.Revision + 
                                 " - Add SDK components to Visual Studio.");

                // Requires an AssemblyCopyrightAttribute on the assembly; without it the cast
                // yields null, the property access throws, and the catch below reports it before
                // any Visual Studio work starts.
                String strCopyright = ((AssemblyCopyrightAttribute)(AssemblyCopyrightAttribute.GetCustomAttribute(AssemblyInfo, typeof(AssemblyCopyrightAttribute), false))).Copyright;
                System.Console.WriteLine(strCopyright);

                // Install is the default: any other first argument, or none, installs.
                bool bInstall = true;
                if (args.Length > 0)
                {
                    // The comparison ignores case, so "/UNINSTALL" also uninstalls, while
                    // "-uninstall" installs.
                    if (String.Compare(args[0], "/uninstall", true) == 0)
                    {
                        bInstall = false;
                    }
                }

                // Most errors are caught and logged inside this call; this catch covers the rest.
                AddSDKtoVisualStudio(bInstall);
            }
            catch (System.Exception exc)
            {
                Console.WriteLine("Operation failed for the following reason: {0}", exc.Message);
            }

            // Runs pending finalizers so that any remaining runtime callable wrappers release
            // their COM references before the process ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private static void AddSDKtoVisualStudio(bool bInstall)
        {
            // ===== BEGIN SINGLE THREAD APARTMENT =====
            MessageFilter.Register();

            // The filter is registered before the first COM call, so calls that a busy Visual
            // Studio rejects are retried through MessageFilter.RetryRejectedCall instead of
            // failing at once.
            try
            {
                // Create and get a DTE instance.
                EnvDTE.DTE dte = GetDTEInstance();
                // Null means the ProgID is not registered or both creation attempts failed;
                // nothing is changed, but the filter is still revoked.
                if (dte != null)
                {
                    // Uninstall only deletes the toolbox tab; VC++ directory entries added at
                    // install are left as they are.
                    if (!bInstall)
                    {
                        RemoveFromToolbox(dte);
                    }
                    else
                    {
                        // Both steps catch their own exceptions, so the VC++ update still runs
                        // after a failed toolbox update.
                        AddToToolbox(dte);
                        UpdateVCDirectories(dte);
                    }

                    // Quit closes the automation instance before its wrapper reference is
                    // released.
                    dte.Quit();
                    if (System.Runtime.InteropServices.Marshal.IsComObject(dte)) System.Runtime.InteropServices.Marshal.ReleaseComObject(dte);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Operation failed for the following reason: {0}", e.Message);
            }

            // Placed after the catch, so it runs on success and after a logged failure alike.
            MessageFilter.Revoke();
            // ===== END SINGLE THREAD APARTMENT =====
        }

        /// <summary>
        /// The class registered for a ProgID. Where the runtime has no COM (Mono), it is read from
        /// the registry, where a .NET COM server registers its class and assembly.
        /// </summary>
        private static Type GetTypeFromProgID(string progID)
        {
            // Returns the type, or null when the ProgID is not registered.
            try
            {
                return Type.GetTypeFromProgID(progID);
            }
            catch (NotImplementedException)
            {
                // Fallback path: the default value of ProgID\CLSID gives the class id, and that
                // class's InprocServer32 key holds the CodeBase and Class values; a missing key at
                // either step yields null.
                using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey(progID + @"\CLSID"))
                using (RegistryKey server = clsid == null ? null : Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid.GetValue("") + @"\InprocServer32"))
                {
                    // CodeBase is a file URI, and Uri.LocalPath turns it into a file-system path
                    // for Assembly.LoadFrom; GetType returns null if the named class is absent.
                    return server == null ? null : Assembly.LoadFrom(new Uri((string)server.GetValue("CodeBase")).LocalPath).GetType((string)server.GetValue("Class"));
                }
            }
        }

        /// <summary> 
        ///     Creates an instance of DTE (Development Tools Environment). 
        /// </summary>
        /// <returns> 
        ///     A DTE instance, or null if one could not be loaded. 
        /// </returns>
        private static EnvDTE.DTE GetDTEInstance()
        {
            EnvDTE.DTE dte = null;
            Type modelType;

            System.Console.WriteLine("Opening VS Instance");

            modelType = GetTypeFromProgID(VSProgID);

            // Visual Studio is not installed - log a message and return.
            if (modelType == null)
            {
                System.Console.WriteLine(VSProgID + " not detected.");
                return null;
            }

            // Passing true allows a non-public default constructor.
            try
            {
                dte = (EnvDTE.DTE)Activator.CreateInstance(modelType, true);
            }
            catch
            {
                dte = null;
            }

            // A first failure gets one more identical attempt; if that also throws, the message is
            // printed and null is returned.
            if (dte == null)
            {
                try
                {
                    dte = (EnvDTE.DTE)Activator.CreateInstance(modelType, true);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Failed to open VS instance!!!" + exc.Message);
                    dte = null;
                }
            }

            return dte;
        }

        private static void AddToToolbox(EnvDTE.DTE dte)
        {
            // Declared outside the try so the cleanup at the end can delete the temporary files
            // even after a failure.
            EnvDTE80.Solution2 soln = null;
            String strTempSolnPath = null;
            String strTempProjPath = null;

            try
            {
                System.Console.WriteLine("Adding SDK components to Visual Studio Toolbox.");

                ToolBoxTab tbTab = null;
                // Must match the literal in RemoveFromToolbox, or uninstall will not find the tab.
                String strTabName = "Honeywell Mobility";

                List<String> ThePaths = new System.Collections.Generic.List<string>();
                // Fills ThePaths with lower-cased, de-duplicated component paths.
                getListOfFiles(ThePaths);

                System.Console.WriteLine("Creating temporary project");
                // GetTempFileName creates an empty file and returns its path; its name without
                // extension names a folder in the temp directory, for example C:\Temp\tmpA1.tmp
                // gives C:\Temp\tmpA1.
                strTempSolnPath = System.IO.Path.GetTempFileName();
                strTempProjPath = String.Format("{0}{1}", System.IO.Path.GetTempPath(), System.IO.Path.GetFileNameWithoutExtension(strTempSolnPath));

                soln = (EnvDTE80.Solution2)dte.Solution;
                // The tab and its items are added while this solution, holding a C# Windows
                // Application project, is open; the solution is closed unsaved afterwards.
                soln.Create(strTempProjPath, "dummysln");
                string szTemplatePath = soln.GetProjectTemplate("WindowsApplication.zip", "CSharp");
                soln.AddFromTemplate(szTemplatePath, strTempProjPath, "dummyproj", false);

                EnvDTE.Project proj = null;

                // Best effort: if no project is found, proj stays null, and the resulting
                // exception is swallowed along with any missing property.
                try
                {
                    // If more than one project has the name, the last match is used.
                    foreach (Project project in dte.Solution.Projects)
                    {
                        if (project.Name == "dummyproj")
                        {
                            proj = project;
                        }
                    }

                    EnvDTE.Configuration configuration = proj.ConfigurationManager.ActiveConfiguration;
                    EnvDTE.Property vshp = configuration.Properties.Item("UseVSHostingProcess");
                    vshp.Value = false;
                }
                catch { }

                System.Console.WriteLine("Finding toolbox window");
                // The toolbox window is found by its kind constant, and its Object is the ToolBox
                // automation object.
                EnvDTE.Window window = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
                EnvDTE.ToolBox toolBox = (EnvDTE.ToolBox)window.Object;

                // Item throws when the tab is missing, so deletion is optional; deleting first
                // means a repeat install replaces the tab instead of adding a second one.
                try
                {
                    System.Console.WriteLine("Removing old Honeywell Mobility Toolbox entries");
                    tbTab = toolBox.ToolBoxTabs.Item(strTabName);
                    tbTab.Activate();
                    tbTab.Delete();
                    tbTab = null;
                }
                catch { }

                // With no files found, the old tab is already gone, no new tab is made, and the
                // solution is not closed here.
                if (ThePaths.Count > 0)
                {
                    try
                    {
                        // If the tab cannot be added, the message is printed and the exception is
                        // rethrown to the outer catch; the temporary files are still deleted.
                        tbTab = toolBox.ToolBoxTabs.Add(strTabName);
                        System.Console.WriteLine("Added Tab " + strTabName);
                        tbTab.Activate();

                        foreach (String aFile in ThePaths)
                        {
                            try
                            {
                                // Each path is added as a .NET component item; a failure on one
                                // file is logged and the loop moves on to the next.
                                tbTab.ToolBoxItems.Add("MyUserControl", aFile, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
                                System.Console.WriteLine("Added " + aFile);
                            }
                            catch
                            {
                                System.Console.WriteLine("Failed to add " + aFile);
                            }
                        }
                    }
                    catch
                    {
                        System.Console.WriteLine("Failed to find or create " + strTabName);
                        throw;
                    }

                    // Closes without saving, and is reached only when the tab was created.
                    soln.Close(false);
                }

                // Printed even when no components were found.
                System.Console.WriteLine("Control Installed!!!");
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to update Toolbox!!!" + e.Message);
            }

            // Runs after the outer catch, so the temporary file and the folder are removed whether
            // or not the toolbox update worked; delete errors are ignored.
            if (strTempSolnPath != null)
            {
                try { System.IO.File.Delete(strTempSolnPath); }
                catch { }
            }

            if (strTempProjPath != null)
            {
                // Recursive delete removes the solution and project that were created in this
                // folder.
                try { System.IO.Directory.Delete(strTempProjPath, true); }
                catch { }
            }
        }

        private static void RemoveFromToolbox(EnvDTE.DTE dte)
        {
            try
            {
                System.Console.WriteLine("Finding toolbox window");
                EnvDTE.Window window = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
                EnvDTE.ToolBox toolBox = (EnvDTE.ToolBox)window.Object;

                try
                {
                    System.Console.WriteLine("Removing Honeywell Mobility Toolbox entries");
                    // Item throws when the tab does not exist, and the inner catch ignores that.
                    EnvDTE.ToolBoxTab tbTab = toolBox.ToolBoxTabs.Item("Honeywell Mobility");
                    tbTab.Activate();
                    tbTab.Delete();
                }
                catch { }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to remove Toolbox entries!!!" + e.Message);
            }

            // Printed whether or not a tab was found and deleted.
            System.Console.WriteLine("Control Uninstalled!!!");
        }

        private static void UpdateVCDirectories(EnvDTE.DTE dte)
        {
            try
            {
                // Null when the SDK install-root registry value is missing; no directories are
                // changed then.
                string theFolderPath = GetInstallRootPath();
                if (theFolderPath == null) return;

                VCProjectEngine engine = null;

                // Visual Studio C++ or Visual C# Express not installed - log a message and return.
                Type modelType;
                modelType = GetTypeFromProgID(VCProgID);
                if (modelType == null)
                {
                    System.Console.WriteLine("Visual C++ feature not detected, skipping VC++ Directories update.");
                    return;
                }

                System.Console.WriteLine("Adding SDK paths to Visual Studio VC++ Directories.");

                // A failure here throws into the catch below, which ends the whole VC++ update.
                engine = (VCProjectEngine)Activator.CreateInstance(modelType, true);

                // Each value is split on '|' and read as pairs: an even index is a platform name
                // and the next entry is its directory list. For example, "A|x;y|B|z" gives A→"x;y"
                // and B→"z".
                Properties properties = dte.get_Properties("Projects", "VCDirectories");

                // Access property
                String strIncludeDirectories = properties.Item("IncludeDirectories").Value.ToString();
                String strLibraryDirectories = properties.Item("LibraryDirectories").Value.ToString();

                String[] arrOldIncludeDirectories = strIncludeDirectories.Split('|');
                String[] arrOldLibraryDirectories = strLibraryDirectories.Split('|');

                // Platforms with no entry under the SDK's PlatformSDKs key get a null data path
                // and are left unchanged.
                foreach (VCPlatform aPlatform in (IVCCollection)engine.Platforms)
                {
                    String aDataPath = GetDataPathForPlatform(aPlatform.Name);

                    if (aDataPath != null)
                    {
                        int i;
                        // Copies the IDE's current list for this platform, matched by name
                        // ignoring case, into the engine's platform object, so the append below
                        // builds on those settings.
                        for (i = 0; i < arrOldIncludeDirectories.Length; i += 2)
                        {
                            if (String.Compare(arrOldIncludeDirectories[i], aPlatform.Name, true) == 0)
                            {
                                aPlatform.IncludeDirectories = arrOldIncludeDirectories[i + 1];
                                break;
                            }

                        }

                        for (i = 0; i < arrOldLibraryDirectories.Length; i += 2)
                        {
                            if (String.Compare(arrOldLibraryDirectories[i], aPlatform.Name, true) == 0)
                            {
                                aPlatform.LibraryDirectories = arrOldLibraryDirectories[i + 1];
                                break;
                            }
                        }

                        // For a root R and data path D, the include path is R plus a fixed SDK
                        // subfolder ending in Include, and the library path ends in Lib\D.
                        string theIncludePath = theFolderPath + "\\SDK\\Mobility SDK for Windows\\Include";
                        string theLibraryPath = theFolderPath + "\\SDK\\Mobility SDK for Windows\\Lib\\" + aDataPath;

                        bool bCommit = false;

                        // The test is a case-insensitive substring match, so running again adds
                        // nothing; a longer existing path that contains this one also counts as
                        // present.
                        if (!aPlatform.IncludeDirectories.ToLower().Contains(theIncludePath.ToLower()))
                        {
                            aPlatform.IncludeDirectories = aPlatform.IncludeDirectories + ";" + theIncludePath;
                            bCommit = true;
                        }

                        if (!aPlatform.LibraryDirectories.ToLower().Contains(theLibraryPath.ToLower()))
                        {
                            aPlatform.LibraryDirectories = aPlatform.LibraryDirectories + ";" + theLibraryPath;
                            bCommit = true;
                        }

                        // Changes are committed only when something was appended, so unchanged
                        // platforms are not rewritten.
                        if (bCommit)
                        {
                            aPlatform.CommitChanges();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns the registry path of the framework root for the given type, or null.
        /// </summary>
        private static string FindFrameworkRegistryKey(DotNetFrameworkTypes type)
        {
            RegistryKey HKLM;
            RegistryKey key = null;
            string registryKeyName = null;
            string regKeyNativePath = null;
            string regKeyWow64Path = null;

            HKLM = Registry.LocalMachine;

            // Each type gives a native path and a Wow6432Node path under HKLM.
            switch (type)
            {
                case DotNetFrameworkTypes.CF:
                    {
                        regKeyNativePath = @"SOFTWARE\Microsoft\.netcompactframework";
                        regKeyWow64Path = @"SOFTWARE\Wow6432Node\Microsoft\.netcompactframework";
                        break;
                    }
                case DotNetFrameworkTypes.FF:
                    {
                        regKeyNativePath = @"SOFTWARE\Microsoft\.NETFramework";
                        regKeyWow64Path = @"SOFTWARE\Wow6432Node\Microsoft\.NETFramework";
                        break;
                    }
            }

            // check for 64 bit framework registry path
            key = HKLM.OpenSubKey(regKeyWow64Path);
            // The Wow6432Node path is preferred; the key is opened only to test that it exists and
            // is closed below, and the path string is returned.
            if (key == null)
            {
                // check for 32 bit framework registry path
                key = HKLM.OpenSubKey(regKeyNativePath);
                if (key != null)
                {
                    registryKeyName = regKeyNativePath;
                }
            }
            else
            {
                registryKeyName = regKeyWow64Path;
            }

            // close the framework key that was opened
            if (key != null)
            {
                key.Close();
            }

            // Null when neither key exists.
            return registryKeyName;
        }

        private static void getListOfFiles(List<String> ThePaths)
        {
            object cepath = null;
            object PocketV2 = null;
            object PocketV3 = null;
            object fullpath = null;
            object fullpathv30 = null;
            object fullpathv35 = null;

            string sCFPath = string.Empty;
            string sFFPath = string.Empty;

            // Either result may be null; concatenation then leaves only the relative suffix, which
            // usually names no key.
            sCFPath = FindFrameworkRegistryKey(DotNetFrameworkTypes.CF);
            sFFPath = FindFrameworkRegistryKey(DotNetFrameworkTypes.FF);

            RegistryKey HKLM = Registry.LocalMachine;

            try
            {
                //For legacy SDK V1
                RegistryKey ceKey = HKLM.OpenSubKey(sCFPath + @"\V1.0.5000.0\PocketPC\AssemblyFoldersEX\MobilitySDK_Windows");
                // A missing key makes OpenSubKey return null and GetValue throw, and each catch
                // turns that into a null result; the default value is a folder path.
                cepath = ceKey.GetValue("");
                ceKey.Close();
            }
            catch
            {
                cepath = null;
            }

            try
            {
                RegistryKey ceKeyv2 = HKLM.OpenSubKey(sCFPath + @"\v2.0.0.0\PocketPC\AssemblyFoldersEX\MobilitySDK_Windows");
                PocketV2 = ceKeyv2.GetValue("");
                ceKeyv2.Close();
            }
            catch
            {
                PocketV2 = null;
            }

            try
            {
                RegistryKey ceKeyv3 = HKLM.OpenSubKey(sCFPath + @"\v3.5.0.0\PocketPC\AssemblyFoldersEX\MobilitySDK_Windows");
                PocketV3 = ceKeyv3.GetValue("");
                ceKeyv3.Close();
            }
            catch
            {
                PocketV3 = null;
            }

            try
            {
                RegistryKey fullKey = HKLM.OpenSubKey(sFFPath + @"\AssemblyFolders\MobilitySDK_Windows 2.0");
                fullpath = fullKey.GetValue("");
                fullKey.Close();
            }
            catch
            {
                fullpath = null;
            }
            try
            {
                RegistryKey fullKeyv30 = HKLM.OpenSubKey(sFFPath + @"\AssemblyFolders\MobilitySDK_Windows 3.0");
                fullpathv30 = fullKeyv30.GetValue("");
                fullKeyv30.Close();
            }
            catch
            {
                fullpathv30 = null;
            }
            try
            {
                RegistryKey fullKeyv35 = null;

                fullKeyv35 = HKLM.OpenSubKey(sFFPath + @"\AssemblyFolders\MobilitySDK_Windows 3.5");
                fullpathv35 = fullKeyv35.GetValue("");
                fullKeyv35.Close();
            }
            catch
            {
                fullpathv35 = null;
            }
            if (HKLM != null) HKLM.Close();

            // These messages only report; collection goes on with whatever folders were found.
            if ((cepath == null) && (PocketV2 == null) && (PocketV3 == null))
            {
                System.Console.WriteLine("No CF registry paths found!!!");
            }
            if ((fullpath == null) && (fullpathv30 == null) && (fullpathv35 == null))
            {
                System.Console.WriteLine("No FF registry paths found!!!");
            }

            System.Console.WriteLine("Finding components to Add");

            if (PocketV2 != null)
            {
                // The registered folder is expected to end in a separator, since
                // "DesignerMetadata" is appended directly, for example "C:\A\" becomes
                // "C:\A\DesignerMetadata". Mode 0 maps metadata files back to their assemblies.
                addFileNamesFromFolder(ThePaths, PocketV2.ToString() + "DesignerMetadata", 0);
            }
            if (PocketV3 != null)
            {
                addFileNamesFromFolder(ThePaths, PocketV3.ToString() + "DesignerMetadata", 0);
            }

            if (fullpath != null)
            {
                // Mode 1: full-framework folders are read as holding the assemblies themselves.
                addFileNamesFromFolder(ThePaths, fullpath.ToString(), 1);
            }
            if (fullpathv30 != null)
            {
                addFileNamesFromFolder(ThePaths, fullpathv30.ToString(), 1);
            }
            if (fullpathv35 != null)
            {
                addFileNamesFromFolder(ThePaths, fullpathv35.ToString(), 1);
            }
        }

        /// <summary>
        /// Scans only the top level of RootPath. The file-name prefix test ignores case because the
        /// name is lower-cased, and stored paths are lower-cased too. Any exception, such as a
        /// missing folder, silently skips the whole folder.
        /// </summary>
        private static void addFileNamesFromFolder(List<String> ThePaths, String RootPath, int fOptions)
        {
            try
            {
                System.IO.DirectoryInfo rootFolder = new DirectoryInfo(RootPath);
                FileInfo[] someFiles = rootFolder.GetFiles();
                foreach (FileInfo aFile in someFiles)
                {
                    String aFileName = aFile.Name.ToLower();

                    if (aFileName.StartsWith("honeywell.mobility."))
                    {
                        String szAssemblyPath = "";
                        String szAssemblyName = aFile.FullName.ToLower();

                        if (fOptions == 0)
                        {
                            // Compact Framework entries in DesignerMetadata are metadata files.
                            // Removing the "designermetadata\" (or "/") folder segment and the
                            // ".pocketpc.asmmeta" or ".windowsce.asmmeta" suffix yields the path
                            // of the matching assembly one folder up. For example,
                            // "...\designermetadata\honeywell.mobility.x.pocketpc.asmmeta" becomes
                            // "...\honeywell.mobility.x".
                            szAssemblyPath = System.Text.RegularExpressions.Regex.Replace(szAssemblyName, @"(designermetadata[\\/])|(\.pocketpc\.asmmeta)|(\.windowsce\.asmmeta)", "");
                        }
                        else
                        {
                            szAssemblyPath = szAssemblyName;
                        }

                        // Both the stored paths and this one are lower-case, so the check drops
                        // exact duplicates across all folders.
                        if (ThePaths.Contains(szAssemblyPath) == false)
                        {
                            ThePaths.Add(szAssemblyPath);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads InstallDir from the native key, falling back to the Wow6432Node key; if neither
        /// key or the value exists, the resulting exception makes the result null, and finally
        /// closes any opened key.
        /// </summary>
        private static string GetInstallRootPath()
        {
            string path;
            // Obtain the path of the SDK installation.
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Honeywell\MobilitySDK_Windows");
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Honeywell\MobilitySDK_Windows");
                }

                path = key.GetValue("InstallDir").ToString();
            }
            catch (System.Exception)
            {
                path = null;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return path;
        }

        private static string GetDataPathForPlatform(string platformName)
        {
            string path;
            // Obtain the path of the SDK installation for the 'platformName'.
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Honeywell\MobilitySDK_Windows\PlatformSDKs");
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Honeywell\MobilitySDK_Windows\PlatformSDKs");
                }

                // The value name is the platform name up to the first '(', trimmed and
                // upper-cased; for example, "Some Platform (ARMV4I)" gives "SOME PLATFORM".
                String[] strTokens = platformName.Split('(');
                String k = strTokens[0].ToUpper().Trim();
                // Trailing backslashes are removed because the caller puts this at the end of the
                // library path, for example "x\" becomes "x". A missing key or value gives null.
                path = key.GetValue(k).ToString().TrimEnd('\\');
            }
            catch (System.Exception)
            {
                path = null;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return path;
        }
    }

    /// <summary>
    /// COM message filter for the current STA thread. Register installs a new instance, and Revoke
    /// installs none, which restores default handling. The previous filter returned by either call
    /// is not restored.
    /// </summary>
    public class MessageFilter : IOleMessageFilter
    {
        //
        // Class containing the IOleMessageFilter
        // thread error-handling functions.

        // Start the filter.
        public static void Register()
        {
            IOleMessageFilter newFilter = new MessageFilter();
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        // Done with the filter, close it.
        public static void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(null, out oldFilter);
        }

        //
        // IOleMessageFilter functions.
        // Handle incoming thread requests.
        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            //Return the flag SERVERCALL_ISHANDLED.
            return 0;
        }

        // Thread call was rejected, so try again.
        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // Type 2 is retry-later, and returning 2000 asks COM to retry after 2000 ms; any other
            // rejection returns -1, which cancels the call so the calling automation method fails.
            if (dwRejectType == 2)
            // flag = SERVERCALL_RETRYLATER.
            {
                // Retry the thread call after 2000 milliseconds.
                return 2000;
            }
            // Too busy; cancel call.
            return -1;
        }

        /// <summary>
        /// Returns the same value for every pending message, whatever its type.
        /// </summary>
        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            //Return the flag PENDINGMSG_WAITDEFPROCESS.
            return 2;
        }

        // Implement the IOleMessageFilter interface.
        [DllImport("Ole32.dll")]
        private static extern int
          CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);
    }

    /// <summary>
    /// Declared with an IUnknown layout; the order of the members must match the native interface,
    /// so reordering them would call the wrong methods.
    /// </summary>
    [ComImport(), Guid("00000016-0000-0000-C000-000000000046"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter
    {

        /// <summary>
        /// PreserveSig passes the int result back as is instead of turning it into an exception.
        /// </summary>
        [PreserveSig]
        int HandleInComingCall(
             int dwCallType,
             //Handle of the client thread.
             IntPtr hTaskCaller,
             //Tick count of the thread.
             int dwTickCount,
             //Pointer to information about the in-coming call.
             IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(
          //Handle of the thread being called.
          IntPtr hTaskCallee,
          //Tick count of the thread that is being called.
          int dwTickCount,
          //Return value from the rejected thread.
          int dwRejectType);

        [PreserveSig]
        int MessagePending(
             //Handle of the thread that is being called.
             IntPtr hTaskCallee,
             //Tick count of the thread that is being called.
             int dwTickCount,
             //Flags that indicate the type of the pending message.
             int dwPendingType);
    }
}
