/*
 * Lists storage locations for Engine.Options.Alien6Root: the personal folder first, then each root
 * directory with both Directory and Temporary attributes. The constructor preselects the entry
 * whose name equals the current setting with its backslashes removed. Save writes the first
 * selected entry's path back, or the personal folder if none is selected.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	public class DatabaseLocationStep : UserControl, IStep
	{
		private Label label10;
		private ListView listView1;
		private TimesFormHeader timesFormHeader1;

		public DatabaseLocationStep()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();

			// Both flags must be present, so an ordinary directory without Temporary is left out.
			FileAttributes directoryFilter = FileAttributes.Directory | FileAttributes.Temporary;

			// For example, a setting of \X\ becomes X, which is compared with each directory's
			// Name.
			string myDb = Engine.Options.Alien6Root.Replace(@"\", "");
			DirectoryInfo di = new DirectoryInfo(@"\");

			FileSystemInfo[] fsi = di.GetFileSystemInfos();

			ListViewItem item = new ListViewItem(Resources.MyDevice);
			item.Tag = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\";

			listView1.Items.Add(item);
			item.Selected = item.Focused = true;

			foreach (FileSystemInfo dii in fsi)
			{
				if ( (dii.Attributes & directoryFilter) == directoryFilter)
				{
					item = new ListViewItem(dii.Name);
					// A trailing backslash keeps every tag in the same form that Save writes back.
					item.Tag = dii.FullName + @"\";

					listView1.Items.Add(item);
					item.Selected = item.Focused = (item.Text == myDb);
				}
			}
			
			listView1.Focus();
		}

		public void Save()
		{
			Engine.Options.Alien6Root = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\";
			foreach (ListViewItem item in listView1.Items)
			{
				if (item.Selected)
				{
					Engine.Options.Alien6Root = (string)item.Tag;
					break;
				}
			}
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseLocationStep));
            this.label10 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.timesFormHeader1 = new TimesFormHeader();
            this.SuspendLayout();
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // listView1
            // 
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Name = "listView1";
            this.listView1.View = System.Windows.Forms.View.List;
            // 
            // timesFormHeader1
            // 
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            this.timesFormHeader1.Name = "timesFormHeader1";
            // 
            // DatabaseLocationStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.listView1);
            this.Name = "DatabaseLocationStep";
            this.ResumeLayout(false);

		}
		#region IStep Members

		public int StepIndex
		{
			get { return 5; }
		}

		#endregion
	}
}
