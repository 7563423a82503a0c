/*
 * Runs the push-to-talk form only on the emulator or on a device whose registry Ident key Name
 * value contains CN70 or CN51. Main checks the platform first, storing the matched model in the
 * shared ThisDevice field, then hooks an unhandled-exception handler, configures log4net from a
 * config file beside the executable when one exists, and starts the form.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OpenNETCF.Configuration;
using OpenNETCF.Windows.Forms;
using Microsoft.Win32;
using log4net;

namespace SerialPushToTalk
{
    static class Program
    {
        /// <summary>
        /// Stays UNSUPPORTED on the emulator, because IsSupportedPlatform returns before reading
        /// the registry.
        /// </summary>
        public static Device ThisDevice = Device.UNSUPPORTED;

        public enum Device
        {
            CN70,
            CN51,
            UNSUPPORTED
        }

        [MTAThread]
        static void Main()
        {
            if (!IsSupportedPlatform())
            {
                MessageBox.Show("This device is not supported. Application will now terminate");

                Application.Exit();
                // The return keeps Main from reaching Application.Run on an unsupported device.
                return;
            }

            // Add the event handler for unhandled exceptions.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Setup log4net for logging
            string configFile = Helpers.GetPath() + @"\LogFiles\Log4NetConfig.xml";
            // When the file is missing, log4net is not configured here.
            if (File.Exists(configFile))
            {
                // These properties are set before Configure, so they already exist when the
                // configuration is read.
                log4net.GlobalContext.Properties["LogName"] = Assembly.GetExecutingAssembly().GetName().Name + ".log";
                log4net.GlobalContext.Properties["ApplicationName"] = Assembly.GetExecutingAssembly().GetName().Name;
                log4net.Config.XmlConfigurator.Configure(new FileInfo(configFile));
            }

            Application.Run(new FormPushToTalk());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The empty catch stops a failure while logging or showing the message from throwing
            // inside the handler.
            try
            {
                Helpers.LogError("Unhandled error", (Exception)e.ExceptionObject);
                MessageBox.Show(e.ExceptionObject.ToString());
            }
            catch
            {
            }
        }

        private static bool IsSupportedPlatform()
        {
            if (Helpers.IsEmulator()) return true;
            
            RegistryKey ourKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Ident", false);
            if (ourKey != null)
            {
                try
                {
                    string identName = ourKey.GetValue("Name").ToString();
                    // This is a substring test, and CN70 is checked first, so a Name containing
                    // both strings selects CN70.
                    if (identName.IndexOf("CN70") > -1)
                    {
                        ThisDevice = Device.CN70;
                        return true;
                    }
                    else if (identName.IndexOf("CN51") > -1)
                    {
                        ThisDevice = Device.CN51;
                        return true;
                    }
                    else
                    {
                        ThisDevice = Device.UNSUPPORTED;
                        return false;
                    }
                }
                catch (Exception)
                {
                    // A missing Name value makes GetValue return null, so ToString throws and
                    // execution lands here.
                    return false;
                }
                finally
                {
                    // The finally block closes the key on every return path.
                    ourKey.Close();
                }

            }
            else
            {
                return false;
            }
        }


    }
}
