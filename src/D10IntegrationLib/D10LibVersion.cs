/*
 * Reads the file version of the assembly that holds this code from its file on disk, each time
 * Version is read.
 */
using System.Diagnostics;
using System.Reflection;

namespace D10IntegrationLib
{
    public static class D10LibVersion
    {
        public static string Version
        {
            get { return GetLibVersion(); }
        }

        private static string GetLibVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
}
