using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
namespace RALVOVIA.Times.Installer
{
	/// <summary>
	/// Represents the installer class for the assembly
	/// </summary>
	[RunInstaller(true)]
	public class CustomInstaller : System.Configuration.Install.Installer {
		private const string CEAPPMGR_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
		private const string ACTIVESYNC_INSTALL_PATH = @"SOFTWARE\Microsoft\Windows CE Services";
		private const string CEAPPMGR_EXE_FILE = "CEAPPMGR.EXE";
		private const string CEAPPMGR_INI_FILE = "A6Times.ini";
		private const string APP_SUBDIR = @"\RALVOVIA.Times";
		/// <summary>
		/// Container for contained components.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The staging folder sits under the system directory. GetFiles throws if it is missing, so
		/// the staged files must be in place before BeforeInstall runs.
		/// </summary>
		private string TEMP_PATH = Environment.SystemDirectory + @"\TEMP\Ixtemex\";
		public CustomInstaller()
		{

			// This call is required by the Windows.Forms Component Designer.
			InitializeComponent();
			this.BeforeInstall += new InstallEventHandler(this.CustomInstaller_BeforeInstall);
			this.AfterInstall += new InstallEventHandler(this.CustomInstaller_AfterInstall);
			this.BeforeUninstall +=new InstallEventHandler(this.CustomInstaller_BeforeUninstall);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		////////////////////////////////////////////////////////////////////////////////////////
		//Event handlers
		private void CustomInstaller_BeforeInstall(object sender, InstallEventArgs e)
		{	//execute before installation of the program
			//code for installation
			string applicationDir = this.GetAppInstallDirectory();
			//create the application directory
			Directory.CreateDirectory(applicationDir);
			foreach(string file in Directory.GetFiles(this.TEMP_PATH))
			{
				// Overwrite is true, so a rerun replaces files left by an earlier install instead
				// of failing on them.
				File.Copy(file, Path.Combine(applicationDir, Path.GetFileName(file)), true);
			}
			RegistryKey key = Registry.LocalMachine.OpenSubKey(CEAPPMGR_PATH);
			// Reads the key's default value, which holds the CEAPPMGR.EXE path. If the key is
			// missing, key is null, and this line throws before anything is launched.
			string ceappPath = (string)key.GetValue(null);
			key.Close();
			
			// Starts CEAPPMGR with the settings file and returns at once without waiting for it to
			// exit. That is why the settings file and every file it names must already be copied
			// into applicationDir above.
			Process.Start(ceappPath, " /SilentInstall \"" + Path.Combine(applicationDir, CEAPPMGR_INI_FILE) + "\"");
		}

		private void CustomInstaller_AfterInstall(object sender, InstallEventArgs e)
		{	//execute after the program has been installed.
			//clean -up code
			//remove the temp directory
			foreach(string file in Directory.GetFiles(this.TEMP_PATH))
			{
				// Only the files are removed. The staging folder itself is left behind, empty.
				File.Delete(file);
			}
		}

		private void CustomInstaller_BeforeUninstall(object sender, InstallEventArgs e)
		{	//execute prior to uninstalling. use this function to remove files
			string applicationDir = this.GetAppInstallDirectory();
			//delete the files
			foreach(string file in Directory.GetFiles(applicationDir))
			{
				// Only top-level files are deleted. If a subfolder exists, Directory.Delete below
				// throws because the folder is not empty.
				File.Delete(file);
			}
			//delete the dierctory
			Directory.Delete(applicationDir);
		}
		////////////////////////////////////////////////////////////////////////////////////////
		private string GetAppInstallDirectory()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(ACTIVESYNC_INSTALL_PATH);
			// Install and uninstall both stop here when the ActiveSync key is absent.
			if (key == null) throw new Exception("ActiveSync is not installed.");
			string activeSyncDir = (string)key.GetValue("InstalledDir");
			//installation directory: <ActiveSync install dir>\RALVOVIA.Times
			string installationDir = activeSyncDir + APP_SUBDIR;
			key.Close();
			return installationDir;
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
