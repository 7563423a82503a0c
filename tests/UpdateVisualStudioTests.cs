/*
 * Runs the UpdateVisualStudio entry point in-process against registry keys and a folder of empty
 * SDK files, then checks the visualstudio.xml state written by the IDE's registered objects. It
 * covers toolbox tab items, include and library folders for each device platform, uninstalling,
 * and the messages shown when no SDK is present. The constructor clears the state folder and the
 * keys, then registers the IDE objects, so each test starts from nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class UpdateVisualStudioTests
    {
        const string CF = @"SOFTWARE\Microsoft\.netcompactframework";
        const string FF = @"SOFTWARE\Microsoft\.NETFramework";
        /// <summary>
        /// The trailing slash lets the tests append file names directly.
        /// </summary>
        readonly string sdk = Path.Combine(Stubs.Dir, "sdk") + "/";

        public UpdateVisualStudioTests()
        {
            Stubs.Reset();
            // With false, DeleteSubKeyTree does not throw when a key is already absent.
            foreach (var key in new[] { CF, FF, @"SOFTWARE\Honeywell" })
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            // Visual Studio's stand-in registers its ProgIDs, as devenv /regserver does.
            typeof(VisualStudio.Dte).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/regserver" } });
        }

        /// <summary>An SDK with design-time and runtime assemblies, registered as its installer would.</summary>
        void InstallSdk()
        {
            Directory.CreateDirectory(sdk + "DesignerMetadata");
            Directory.CreateDirectory(sdk + "Full");
            foreach (var f in new[] { "DesignerMetadata/Honeywell.Mobility.WindowsCE.asmmeta.dll", "DesignerMetadata/Honeywell.Mobility.DataCollection.PocketPC.asmmeta.dll",
                "DesignerMetadata/Other.Vendor.WindowsCE.asmmeta.dll", "Honeywell.Mobility.dll", "Honeywell.Mobility.DataCollection.dll", "Full/Honeywell.Mobility.dll" })
                File.WriteAllText(sdk + f, "");
            // Both versions point at the same folder, yet each assembly is expected only once.
            Registry.LocalMachine.CreateSubKey(CF + @"\v3.5.0.0\PocketPC\AssemblyFoldersEX\MobilitySDK_Windows").SetValue("", sdk);
            Registry.LocalMachine.CreateSubKey(CF + @"\v2.0.0.0\PocketPC\AssemblyFoldersEX\MobilitySDK_Windows").SetValue("", sdk);
            // This folder is where the full/ item comes from.
            Registry.LocalMachine.CreateSubKey(FF + @"\AssemblyFolders\MobilitySDK_Windows 3.5").SetValue("", sdk + "Full");
            // Joined into the include path as C:\SDK\SDK\Mobility SDK for Windows\Include.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Honeywell\MobilitySDK_Windows").SetValue("InstallDir", @"C:\SDK");
            var platforms = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Honeywell\MobilitySDK_Windows\PlatformSDKs");
            // Its trailing backslash is not repeated: the library path still ends Lib\WM6.
            platforms.SetValue("WINDOWS MOBILE 6 PROFESSIONAL SDK", @"WM6\");
            platforms.SetValue("POCKET PC 2003", "PPC2003");
        }

        /// <summary>
        /// Captures console output; the finally block restores Console.Out even if the entry point
        /// throws.
        /// </summary>
        static string Run(params string[] args)
        {
            var output = new StringWriter();
            var saved = Console.Out;
            Console.SetOut(output);
            try { typeof(UpdateVisualStudio.MessageFilter).Assembly.EntryPoint.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(saved); }
            return output.ToString();
        }

        /// <summary>
        /// Reloaded on every call so it reflects the latest run.
        /// </summary>
        XElement State() => XElement.Load(Path.Combine(Stubs.Dir, "visualstudio.xml"));

        string[] Items() => State().Descendants("Tab").Where(t => (string)t.Attribute("Name") == "Honeywell Mobility")
            .SelectMany(t => t.Elements("Item")).Select(i => (string)i.Attribute("Path")).ToArray();

        [Fact]
        public void InstallsTheComponentsOnANewToolboxTab()
        {
            InstallSdk();
            string output = Run();
            // Carriage returns are removed so the banner matches with either newline style.
            Assert.StartsWith("UpdateVisualStudio v1.0.0.0 - Add SDK components to Visual Studio.\nCopyright (c) the developers of these device libraries\n", output.Replace("\r", ""));
            // Design-time files name their runtime assemblies; each is added once; other vendors' are left out.
            var expected = new[] { "honeywell.mobility.dll", "honeywell.mobility.datacollection.dll", "full/honeywell.mobility.dll" }.Select(f => (sdk + f).ToLower());
            Assert.Equal(expected.OrderBy(p => p), Items().OrderBy(p => p));
            Assert.Contains("Added Tab Honeywell Mobility", output);
            Assert.Contains("Control Installed!!!", output);
            Run();                                                  // the old tab goes first
            Assert.Single(State().Descendants("Tab"));
            Assert.Equal(3, Items().Length);
        }

        [Fact]
        public void AddsTheSdkFoldersToEachDevicePlatformOnce()
        {
            InstallSdk();
            Run();
            Run();
            var platforms = State().Elements("Platform").ToDictionary(p => (string)p.Attribute("Name"));
            var wm6 = platforms["Windows Mobile 6 Professional SDK (ARMV4I)"];
            // The existing entry is kept, and the SDK folder is appended after a ';' only once,
            // despite the two runs.
            Assert.Equal(@"$(VCInstallDir)ce\include;C:\SDK\SDK\Mobility SDK for Windows\Include", (string)wm6.Attribute("Include"));
            Assert.Equal(@"$(VCInstallDir)ce\lib;C:\SDK\SDK\Mobility SDK for Windows\Lib\WM6", (string)wm6.Attribute("Library"));
            Assert.EndsWith(@"Lib\PPC2003", (string)platforms["Pocket PC 2003 (ARMV4)"].Attribute("Library"));
            // This platform has no PlatformSDKs value, so its include path is left as it was.
            Assert.Equal(@"$(VCInstallDir)ce\include", (string)platforms["Smartphone 2003 (ARMV4)"].Attribute("Include"));
        }

        [Fact]
        public void UninstallRemovesTheTabAndToleratesItsAbsence()
        {
            InstallSdk();
            Run();
            string output = Run("/UNINSTALL");
            Assert.Empty(State().Descendants("Tab"));
            Assert.Contains("Control Uninstalled!!!", output);
            // The lower-case switch is accepted, and uninstalling again succeeds even though the
            // tab is already gone.
            Assert.Contains("Control Uninstalled!!!", Run("/uninstall"));
        }

        [Fact]
        public void WithoutTheSdkItSaysSo()
        {
            string output = Run();
            Assert.Contains("No CF registry paths found!!!", output);
            Assert.Contains("No FF registry paths found!!!", output);
            Assert.DoesNotContain("Added Tab", output);
            Assert.DoesNotContain("Adding SDK paths", output);      // no install folder: no VC++ directories
        }
    }
}
