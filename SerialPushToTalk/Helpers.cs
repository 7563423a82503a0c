using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.IO;
using log4net;

/// <summary>
/// Contains variety of useful helper functions.
/// </summary>
public class Helpers
{

    /// <summary>
    /// PInvoke class to call native code.
    /// </summary>
    internal class PInvoke
    {
        public enum SystemParametersInfoActions : uint
        {
            SPI_GETPLATFORMTYPE = 0x0101,
            SPI_GETOEMINFO = 0x0102
        }

        [DllImport("Coredll.dll", CharSet = CharSet.Unicode, EntryPoint = "SystemParametersInfoW")]
        private extern static int SystemParametersInfo4Strings(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

        /// <summary>
        /// Gets the OEM info from Windows CE.
        /// </summary>
        /// <returns>OEM string.</returns>
        public static string GetOemInfo()
        {
            StringBuilder sb = new StringBuilder(50);

            try
            {
                // A nonzero return means the OEM string was written into the 50-character buffer
                // passed with its capacity.
                if (SystemParametersInfo4Strings((uint)SystemParametersInfoActions.SPI_GETOEMINFO, (uint)sb.Capacity, sb, 0) != 0)
                {
                    return sb.ToString();
                }
            }
            catch
            {
                
                // One caller assumes that if you can't get the value for whatever reason - the emulator is being used
                
            }
            
            // Both a failed call and a thrown exception return the emulator value, so IsEmulator
            // returns true whenever the OEM string cannot be read.
            return MicrosoftEmulatorOemValue;
        }
    }

    /// <summary>
    /// The logger is created when Helpers is first used, which can be before Main configures
    /// log4net; it still follows the configuration applied later.
    /// </summary>
    private static readonly ILog logger = log4net.LogManager.GetLogger("MyLogger");

    private const string MicrosoftEmulatorOemValue = "Microsoft DeviceEmulator";

    /// <summary>
    /// True when the OEM string equals the emulator value, and also when it cannot be read at all.
    /// </summary>
    public static bool IsEmulator()
    {
        return (Helpers.PInvoke.GetOemInfo() == MicrosoftEmulatorOemValue);
    }

    #region Logging Helper Functions

    /// <summary>
    /// Return the logger interface for the app.
    /// </summary>
    public static ILog Logger
    {
        get { return logger; }
    }

    /// <summary>
    /// Logs an error message and the exception.
    /// </summary>
    /// <param name="error">The message to log.</param>
    /// <param name="ex">An exception object.</param>
    public static void LogError(string error, Exception ex)
    {
        // The level check skips building the log event when error logging is disabled.
        if (logger.IsErrorEnabled)
        {
            logger.Error(error, ex);
        }
    }

    /// <summary>
    /// Log a warning message and the exception.
    /// </summary>
    /// <param name="warning"></param>
    /// <param name="ex"></param>
    public static void LogWarning(string warning, Exception ex)
    {
        if (logger.IsWarnEnabled)
        {
            logger.Warn(warning, ex);
        }
    }

    /// <summary>
    /// Log an information message.
    /// </summary>
    /// <param name="info"></param>
    public static void LogInfo(string info)
    {
        if (logger.IsInfoEnabled)
        {
            logger.Info(info);
        }
    }

    /// <summary>
    /// Log a message used for debugging.
    /// </summary>
    /// <param name="debugInfo">The message to log</param>
    public static void LogDebug(string debugInfo)
    {
        if (logger.IsDebugEnabled)
        {
            logger.Debug(debugInfo);
        }
    }

    /// <summary>
    /// Log a debug message and the exception.
    /// </summary>
    /// <param name="debugInfo">The message to log</param>
    /// <param name="ex">An exception object</param>
    public static void LogDebug(string debugInfo, Exception ex)
    {
        if (logger.IsDebugEnabled)
        {
            logger.Debug(debugInfo, ex);
        }
    }

    #endregion

    /// <summary>
    /// Lookup the path of this application.
    /// </summary>
    /// <returns></returns>
    public static string GetPath()
    {
        // The directory of the first module of the executing assembly, without a trailing
        // separator, so callers append a leading backslash.
        return Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
    }
}
