// Stand-in for the .NET Framework's InstallUtil.exe, which is Windows-only; Mono's installutil
// runs an assembly's installers without handing them the /Name=value parameters. This one runs
// the installers of an assembly ([RunInstaller(true)]) with those parameters, values as typed, in
// their Context:
//   mono InstallUtil.exe /SourceDir=DIR /ConfigFile=FILE OFCI.dll
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;

namespace InstallUtil
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string[] parameters = args.Where(a => a.StartsWith("/") || a.StartsWith("-")).ToArray();
            string assembly = args.Except(parameters).SingleOrDefault();
            if (assembly == null)
            {
                Console.Error.WriteLine("usage: InstallUtil [/Name=value ...] ASSEMBLY");
                return 1;
            }
            Install(Path.GetFullPath(assembly), parameters);
            return 0;
        }

        /// <summary>
        /// Installs, then commits, each installer of the assembly.
        /// </summary>
        public static void Install(string assembly, string[] parameters)
        {
            foreach (Type type in Assembly.LoadFrom(assembly).GetTypes().Where(t => typeof(Installer).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(RunInstallerAttribute), false).Cast<RunInstallerAttribute>().Any(a => a.RunInstaller)))
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                // Mono's InstallContext keeps the leading '/' in the names and lowers the case of the
                // values; the .NET one drops the '/' and keeps each value as typed.
                installer.Context = new InstallContext();
                foreach (string[] pair in parameters.Select(p => p.TrimStart('/', '-').Split(new[] { '=' }, 2)))
                {
                    installer.Context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "true";
                }
                IDictionary state = new Hashtable();
                installer.Install(state);
                installer.Commit(state);
                Console.WriteLine("Installed " + type.FullName);
            }
        }
    }
}
