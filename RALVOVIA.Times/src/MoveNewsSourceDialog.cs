/*
 * Lists every news section by title, preselects the channel's current section and, when the dialog
 * closes with any result other than Cancel, stores the chosen section id on the channel. The
 * constructor fills the combo box and OnClosing does the save. The menu handlers only set
 * DialogResult, which OnClosing then checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RALVOVIA.Databases;
using RALVOVIA.Windows.Forms;

using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times {
	/// <summary>
	/// Lets the user move a news channel into another news section.
	/// </summary>
	public class MoveNewsSourceDialog : System.Windows.Forms.Form {

		#region "System.ComponentModel.IContainer components"
		private System.ComponentModel.IContainer components;
		#endregion

		#region "System.Windows.Forms.MenuItems, Controls, etc"
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MenuItem mnuCancel;
		private DialogSubtitle dialogSubtitle1;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ComboBox cboSections;
		#endregion

		#region "private fields"
		/// <summary>
		/// The channel being moved. The constructor reads its title and section id, and OnClosing
		/// writes the new section id to it.
		/// </summary>
		private NewsChannel mChannel;
		#endregion

		#region "Control Handling"

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Windows Form Designer generated code.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveNewsSourceDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.lblMessage = new System.Windows.Forms.Label();
			this.cboSections = new System.Windows.Forms.ComboBox();
			this.dialogSubtitle1 = new DialogSubtitle();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuOK);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			// 
			// mnuOK
			// 
			resources.ApplyResources(this.mnuOK, "mnuOK");
			this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
			// 
			// mnuCancel
			// 
			resources.ApplyResources(this.mnuCancel, "mnuCancel");
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// lblMessage
			// 
			resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Name = "lblMessage";
			// 
			// cboSections
			// 
			resources.ApplyResources(this.cboSections, "cboSections");
			this.cboSections.Name = "cboSections";
			// 
			// dialogSubtitle1
			// 
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			this.dialogSubtitle1.TabStop = false;
			// 
			// MoveNewsSourceDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.cboSections);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.dialogSubtitle1);
			this.Menu = this.mainMenu1;
			this.Name = "MoveNewsSourceDialog";
			this.ResumeLayout(false);
		}
		#endregion

		#region "Constructor and Custom Initializers"

		#region public MoveNewsSourceDialog(Form owner, NewsChannel channel)
		/// <summary>
		/// MoveNewsSourceDialog constructor
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="channel"></param>
		public MoveNewsSourceDialog(System.Windows.Forms.Form owner, NewsChannel channel) {
			InitializeComponent();
			try {
				this.Owner = owner;
				this.mChannel = channel;

				// The label's resource text is used as a format string, with the channel title as
				// argument 0.
				lblMessage.Text = string.Format(lblMessage.Text, channel.Title);

				List<NewsSection> sections = new List<NewsSection>(NewsSession.Database.Records<NewsSection>());
				// Sorting by title puts the combo box in alphabetical order before any item is
				// added.
				sections.Sort(delegate(NewsSection x, NewsSection y) { return x.Title.CompareTo(y.Title); });
				foreach (NewsSection one in sections) {
					this.cboSections.Items.Add(one);
					// The matching item becomes selected as soon as it is added. If no section
					// matches, nothing is selected and OnClosing saves nothing unless the user
					// picks one.
					if (this.mChannel.NewsSectionId == one.Id)
						this.cboSections.SelectedIndex = this.cboSections.Items.Count - 1;
				}
			} catch (Exception exc) {
				// Any failure is only written to debug output, and the dialog still opens with
				// whatever items were added.
				System.Diagnostics.Debug.WriteLine("Problem with MoveNewsSourceDialog constructor: " + exc);
			}
		}
		#endregion

		#endregion

		#region "overrides"

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);
			if (this.DialogResult == DialogResult.Cancel) return;
			try {
				NewsSection section = (NewsSection)this.cboSections.SelectedItem;
				// No selection, or the section the channel already has, means there is nothing to
				// write.
				if (section == null || section.Id == this.mChannel.NewsSectionId) return;
				// ReRead runs before the new id is assigned, so whatever it does cannot overwrite
				// that id before Update.
				this.mChannel.ReRead();
				this.mChannel.NewsSectionId = section.Id;
				this.mChannel.Update();
			} catch (Exception exc) {
				// A failed save is only logged, and the dialog still closes.
				System.Diagnostics.Debug.WriteLine("Problem with MoveNewsSourceDialog.OnClosing: " + exc);
			}
		}
		#endregion

		#region "all event handling"

		private void mnuOK_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.OK;
		}

		private void mnuCancel_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion

	}
}
