#region Using directives

using RALVOVIA.NewsAgent.NewsEngine;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

#endregion

namespace RALVOVIA.Times
{
	public class DatabaseLocationDialog : Form
	{
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private RadioButton rdoMyDevice;
		private RadioButton rdoCard1;
		private Label label1;
		private DialogSubtitle dialogSubtitle1;
		private MenuItem mnuOk;
		private RadioButton rdoCard2;
		private RadioButton rdoCard3;

		public DatabaseLocationDialog()
		{
			InitializeComponent();
		}

		public string ShowDialog(Form ownerForm)
		{
			Owner = ownerForm;

			List<RadioButton> buttons = new List<RadioButton>();
			buttons.Add(rdoCard1);
			buttons.Add(rdoCard2);
			buttons.Add(rdoCard3);

			DirectoryInfo rootDir = new DirectoryInfo("\\");
			FileAttributes mask = FileAttributes.Temporary | FileAttributes.Directory;
			int n = 0;
			foreach (FileSystemInfo info in rootDir.GetFileSystemInfos())
			{
				if ((info.Attributes & mask) == mask)
				{
					buttons[n].Text = info.Name;
					buttons[n].Visible = true;
					buttons[n].Tag = info.FullName + "\\";

					n++;
					if (n == buttons.Count)
						break;
				}
			}

			string root = Options.Alien6Root.Replace("\\", "");
			foreach (RadioButton button in buttons)
			{
				if (root == "\\My Documents\\")
				{
					rdoMyDevice.Checked = true;
					break;
				}
				else if (button.Text == root)
				{
					button.Checked = true;
					break;
				}
			}

			using (this)
			{
				if (ShowDialog() == DialogResult.OK && !rdoMyDevice.Checked)
				{
					n = 0;
					foreach (RadioButton button in buttons)
					{
						if (button.Checked)
							return button.Tag as string;
					}
					return "";
				}
				return "\\My Documents\\";
			}
		}

		private void mnuOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void mnuCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseLocationDialog));
			mainMenu1 = new MainMenu();
			mnuOk = new MenuItem();
			rdoMyDevice = new RadioButton();
			rdoCard1 = new RadioButton();
			label1 = new Label();
			rdoCard2 = new RadioButton();
			rdoCard3 = new RadioButton();
			dialogSubtitle1 = new DialogSubtitle();
			SuspendLayout();
			// 
			// mainMenu1
			// 
			mainMenu1.MenuItems.Add(mnuOk);
			// 
			// mnuOk
			// 
			resources.ApplyResources(mnuOk, "mnuOk");
			mnuOk.Click += mnuOk_Click;
			// 
			// rdoMyDevice
			// 
			resources.ApplyResources(rdoMyDevice, "rdoMyDevice");
			rdoMyDevice.Checked = true;
			rdoMyDevice.Name = "rdoMyDevice";
			// 
			// rdoCard1
			// 
			resources.ApplyResources(rdoCard1, "rdoCard1");
			rdoCard1.Name = "rdoCard1";
			rdoCard1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// rdoCard2
			// 
			resources.ApplyResources(rdoCard2, "rdoCard2");
			rdoCard2.Name = "rdoCard2";
			rdoCard2.TabStop = false;
			// 
			// rdoCard3
			// 
			resources.ApplyResources(rdoCard3, "rdoCard3");
			rdoCard3.Name = "rdoCard3";
			rdoCard3.TabStop = false;
			// 
			// dialogSubtitle1
			//
			resources.ApplyResources(dialogSubtitle1, "dialogSubtitle1");
			dialogSubtitle1.Name = "dialogSubtitle1";
			// 
			// DatabaseLocationDialog
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			Controls.Add(rdoCard3);
			Controls.Add(rdoCard2);
			Controls.Add(rdoMyDevice);
			Controls.Add(rdoCard1);
			Controls.Add(label1);
			Controls.Add(dialogSubtitle1);
			Menu = mainMenu1;
			Name = "DatabaseLocationDialog";
			ResumeLayout(false);
		}
		#endregion
	}
}
