// Replacement for OpenNETCF.Configuration.AppSettingsReader: the program's .config appSettings,
// read by the framework's own reader.
using System;

namespace OpenNETCF.Configuration
{
    public class AppSettingsReader
    {
        private readonly System.Configuration.AppSettingsReader reader = new System.Configuration.AppSettingsReader();

        public object GetValue(string key, Type type)
        {
            return reader.GetValue(key, type);
        }
    }
}
