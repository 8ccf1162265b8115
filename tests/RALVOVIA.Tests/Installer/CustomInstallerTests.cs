/*
 * Runs CustomInstaller's install and uninstall steps through reflection inside a fresh AppDomain
 * for each test, so the installer's HKLM reads and writes go to a registry folder under the test's
 * own temporary root. The constructor stages two files, points MONO_REGISTRY_PATH at that root,
 * and only then creates the domain and a Host proxy in it. Each test seeds registry values through
 * Host.SetValue, then calls Host.Raise with the Before/After step names and checks the returned
 * message, the copied files, the emptied staging folder and the log left by the program registered
 * under AppPathsKey. Dispose unloads the domain, restores the variable and empties the staging
 * folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using RALVOVIA.Times.Installer;
using Xunit;

namespace RALVOVIA.Tests.Installer
{
    // Raises the installer's events as Mono's installutil does, against a registry of the test's own: each test
    // runs the installer in a fresh AppDomain, whose registry reads MONO_REGISTRY_PATH (HKLM) anew.
    public class CustomInstallerTests : IDisposable
    {
        // The code stages at Environment.SystemDirectory + @"\TEMP\Ixtemex\"; SystemDirectory is "" on Mono and
        // MONO_IOMAP=all (the test command) maps the rest to this folder.
        const string Staging = "/TEMP/Ixtemex";
        const string ActiveSyncKey = @"SOFTWARE\Microsoft\Windows CE Services";
        const string AppPathsKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
        /// <summary>
        /// Unique per test instance; it holds both the registry folder and the install folders, and
        /// Dispose deletes it recursively.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "ralvovia-installer-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Deleted in the constructor, so a log found later can only come from this test's run,
        /// which the failure test relies on when it asserts the file is absent.
        /// </summary>
        readonly string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CEAPPMGR.log");
        /// <summary>
        /// Captured before the constructor overwrites it, so Dispose can restore it; if it was
        /// unset, restoring null removes the variable again.
        /// </summary>
        readonly string registryPath = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
        readonly AppDomain domain;
        readonly Host host;

        public CustomInstallerTests()
        {
            Directory.CreateDirectory(root);
            Directory.CreateDirectory(Staging);
            File.WriteAllText(Path.Combine(Staging, "A6Times.ini"), "[CEAppManager]\r\nComponent = RALVOVIA Times\r\n");
            File.WriteAllText(Path.Combine(Staging, "RALVOVIA.Times.cab"), "cab");
            File.Delete(log);
            // Must be set before CreateDomain on the next line, or the new domain's registry would
            // not pick up the test's folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            domain = AppDomain.CreateDomain("installer", null, AppDomain.CurrentDomain.SetupInformation);
            // Host derives from MarshalByRefObject, so this is a proxy and every Host call runs
            // inside the new domain against its registry.
            host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryPath);
            // Only the staged files are removed; the folder stays, and the next constructor's
            // CreateDirectory on it does nothing.
            foreach (string f in Directory.GetFiles(Staging)) File.Delete(f);
            Directory.Delete(root, true);
        }

        [Fact]
        public void InstallCopiesStagedFilesStartsTheAppManagerAndUninstallRemovesTheFolder()
        {
            string activeSync = Path.Combine(root, "ActiveSync");
            string app = Path.Combine(activeSync, "RALVOVIA.Times");
            host.SetValue(ActiveSyncKey, "InstalledDir", activeSync);
            // A null value name writes the key's default value, which here holds the full path of
            // the program the install is expected to start.
            host.SetValue(AppPathsKey, null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CEAPPMGR.exe"));

            // Raise returns null only when both steps ran without throwing.
            Assert.Null(host.Raise("OnBeforeInstall", "OnAfterInstall"));
            // Sorted by name, so the check does not depend on the order GetFiles returns.
            Assert.Equal(new[] { "A6Times.ini", "RALVOVIA.Times.cab" },
                Directory.GetFiles(app).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Empty(Directory.GetFiles(Staging));
            // The log can appear after Raise returns, so this polls up to 300 times at 100 ms,
            // about 30 seconds; if it never appears, ReadAllText below throws.
            for (int i = 0; i < 300 && !File.Exists(log); i++) Thread.Sleep(100);
            // Trim drops the trailing line break, and the slash swap lets a backslash path in the
            // log match Path.Combine's output on Mono.
            Assert.Equal("SilentInstall " + Path.Combine(app, "A6Times.ini"), File.ReadAllText(log).Trim().Replace('\\', '/'));

            Assert.Null(host.Raise("OnBeforeUninstall", "OnAfterUninstall"));
            Assert.False(Directory.Exists(app));
        }

        [Fact]
        public void InstallWithoutActiveSyncFailsAndLeavesTheStagedFiles()
        {
            // No registry values are seeded, so a step throws and Raise returns that message; the
            // staged files stay and no log is written.
            Assert.Equal("ActiveSync is not installed.", host.Raise("OnBeforeInstall", "OnAfterInstall"));
            Assert.Equal(2, Directory.GetFiles(Staging).Length);
            Assert.False(File.Exists(log));
        }

        public class Host : MarshalByRefObject
        {
            public void SetValue(string key, string name, string value)
            {
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key)) k.SetValue(name, value);
            }

            // Calls the protected On* methods in turn, as installutil does; answers the first failure's message.
            public string Raise(params string[] steps)
            {
                // A single installer and a single state table serve every step, so what a Before
                // step stores in the table is there for the After step.
                CustomInstaller installer = new CustomInstaller();
                Hashtable state = new Hashtable();
                try
                {
                    // The lookup is on the base Installer type, where the On* methods are
                    // protected; Invoke still dispatches to CustomInstaller's overrides.
                    foreach (string step in steps)
                        typeof(System.Configuration.Install.Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(installer, new object[] { state });
                }
                catch (TargetInvocationException e) { return e.InnerException.Message; }
                // Reached only when no step threw; a TargetInvocationException above wraps the
                // step's own exception, and the remaining steps are skipped.
                return null;
            }
        }
    }
}
