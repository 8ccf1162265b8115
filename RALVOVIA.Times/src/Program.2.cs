/*
 * Decides how the application starts. It checks, in order, for a running instance, the platform,
 * and an "x" or "i" first argument. The first check that applies ends Main, so only one form ever
 * runs.
 */
using System;
using RALVOVIA.Databases;
using RALVOVIA.Windows.Forms;
using System.Windows.Forms;
using RALVOVIA.Information;


namespace RALVOVIA.Times
{
    static class Program
    {
        [MTAThread]
        static void Main(string[] args)
        {
            if (CurrentApplication.IsInstanceRunning())
            {
                Application.Exit();
                return;
            }


            if (MobileSystem.GetPlatform() != Platform.MobileWindows)
            {
                Application.Run(new IncompatibleInstallerForm());
                return;
            }

            // Only the first argument is read. Lower-casing it makes "X" and "I" work the same as
            // "x" and "i".
            if (args.Length > 0 && args[0].ToLower() == "x")
            {
                Application.Run(new DatabaseExportImport(DatabaseExportImport.Operation.Export));
                return;
            }

            if (args.Length > 0 && args[0].ToLower() == "i")
            {
                Application.Run(new DatabaseExportImport(DatabaseExportImport.Operation.Import));
                return;
            }

            // NewspaperForm closes itself in its constructor when the licence or beta dialog is left;
            // a closed form can't be run.
            NewspaperForm form = new NewspaperForm();
            if (!form.IsDisposed)
                Application.Run(form);
        }
    }
}
