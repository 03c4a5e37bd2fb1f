using System;
using System.IO;
using System.Security.Principal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs code in a fresh AppDomain, so that the singletons start anew and read their settings again.
    /// </summary>
    internal static class Isolated
    {
        /// <summary>
        /// The user part of the loggers' file names.
        /// </summary>
        internal static readonly string User = WindowsIdentity.GetCurrent().Name.Replace('\\', '.');

        internal static object Run(CrossAppDomainDelegate action, object argument = null)
        {
            AppDomain domain = AppDomain.CreateDomain("Isolated", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("argument", argument);
                domain.DoCallBack(action);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        internal static object Argument
        {
            get { return AppDomain.CurrentDomain.GetData("argument"); }
        }

        internal static object Result
        {
            set { AppDomain.CurrentDomain.SetData("result", value); }
        }

        internal static string NewDirectory()
        {
            string path = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
