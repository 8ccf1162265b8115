using System;
using System.Windows.Forms;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for NewsViewerDialog.
	/// </summary>
	public class NewsViewerDialog : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuDone;
		private RALVOVIA.Books.BookControl bookControl1;

		/// <summary>
		/// Creates a new instance of NewsViewerDialog class.
		/// </summary>
		public NewsViewerDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows a modal dialog which displays a news item.
		/// </summary>
		/// <param name="ownerForm"></param>
		public void ShowDialog(Form ownerForm, News news)
		{
			// The using disposes this form once the modal loop returns, so an instance can be
			// shown only once; create a new dialog for each news item.
			using (this)
			{
				this.Owner = ownerForm;
				// The book is set before the modal loop starts so its first page is ready when the
				// dialog opens.
				bookControl1.Book = new NewsViewerBook(news);
				this.ShowDialog();
			}
		}

		#region Event Handlers
		private void mnuDone_Click(object sender, EventArgs e)
		{
			// Setting DialogResult ends the modal loop started in ShowDialog.
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewsViewerDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuDone = new System.Windows.Forms.MenuItem();
			this.bookControl1 = new RALVOVIA.Books.BookControl();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuDone);
			// 
			// mnuDone
			// 
			resources.ApplyResources(this.mnuDone, "mnuDone");
			this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
			// 
			// bookControl1
			// 
			resources.ApplyResources(this.bookControl1, "bookControl1");
			this.bookControl1.IconbarVisible = true;
			this.bookControl1.Name = "bookControl1";
			// 
			// NewsViewerDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.bookControl1);
			this.Menu = this.mainMenu1;
			this.Name = "NewsViewerDialog";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


	}
}
