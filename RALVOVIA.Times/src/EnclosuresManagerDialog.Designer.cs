namespace RALVOVIA.Times
{
	partial class EnclosuresManagerDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( EnclosuresManagerDialog ) );
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuDone = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniActivate = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mniDownload = new System.Windows.Forms.MenuItem();
			this.mniCopy = new System.Windows.Forms.MenuItem();
			this.mniDelete = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mniProtectUnprotect = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mniShowDownloadedOnly = new System.Windows.Forms.MenuItem();
			this.listContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnicActivate = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mnicDownload = new System.Windows.Forms.MenuItem();
			this.mnicCopy = new System.Windows.Forms.MenuItem();
			this.mnicDelete = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnicProtectUnprotect = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnicShowDownloadedOnly = new System.Windows.Forms.MenuItem();
			this.BookControl1 = new RALVOVIA.Books.BookControl();
			this.SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add( this.mnuDone );
			this.mainMenu1.MenuItems.Add( this.mnuMenu );
			// 
			// mnuDone
			// 
			resources.ApplyResources( this.mnuDone, "mnuDone" );
			this.mnuDone.Click += new System.EventHandler( this.mnuDone_Click );
			// 
			// mnuMenu
			// 
			resources.ApplyResources( this.mnuMenu, "mnuMenu" );
			this.mnuMenu.MenuItems.Add( this.mniActivate );
			this.mnuMenu.MenuItems.Add( this.menuItem4 );
			this.mnuMenu.MenuItems.Add( this.mniDownload );
			this.mnuMenu.MenuItems.Add( this.mniCopy );
			this.mnuMenu.MenuItems.Add( this.mniDelete );
			this.mnuMenu.MenuItems.Add( this.menuItem7 );
			this.mnuMenu.MenuItems.Add( this.mniProtectUnprotect );
			this.mnuMenu.MenuItems.Add( this.menuItem1 );
			this.mnuMenu.MenuItems.Add( this.mniShowDownloadedOnly );
			this.mnuMenu.Popup += new System.EventHandler( this.mnuMenu_Popup );
			// 
			// mniActivate
			// 
			resources.ApplyResources( this.mniActivate, "mniActivate" );
			this.mniActivate.Click += new System.EventHandler( this.mnuActivate_Click );
			// 
			// menuItem4
			// 
			resources.ApplyResources( this.menuItem4, "menuItem4" );
			// 
			// mniDownload
			// 
			resources.ApplyResources( this.mniDownload, "mniDownload" );
			this.mniDownload.Click += new System.EventHandler( this.mniDownload_Click );
			// 
			// mniCopy
			// 
			resources.ApplyResources( this.mniCopy, "mniCopy" );
			this.mniCopy.Click += new System.EventHandler( this.mniCopy_Click );
			// 
			// mniDelete
			// 
			resources.ApplyResources( this.mniDelete, "mniDelete" );
			this.mniDelete.Click += new System.EventHandler( this.mniDelete_Click );
			// 
			// menuItem7
			// 
			resources.ApplyResources( this.menuItem7, "menuItem7" );
			// 
			// mniProtectUnprotect
			// 
			resources.ApplyResources( this.mniProtectUnprotect, "mniProtectUnprotect" );
			this.mniProtectUnprotect.Click += new System.EventHandler( this.mniProtectUnprotect_Click );
			// 
			// menuItem1
			// 
			resources.ApplyResources( this.menuItem1, "menuItem1" );
			// 
			// mniShowDownloadedOnly
			// 
			resources.ApplyResources( this.mniShowDownloadedOnly, "mniShowDownloadedOnly" );
			this.mniShowDownloadedOnly.Click += new System.EventHandler( this.mniShowDownloadedOnly_Click );
			// 
			// listContextMenu
			// 
			this.listContextMenu.MenuItems.Add( this.mnicActivate );
			this.listContextMenu.MenuItems.Add( this.menuItem5 );
			this.listContextMenu.MenuItems.Add( this.mnicDownload );
			this.listContextMenu.MenuItems.Add( this.mnicCopy );
			this.listContextMenu.MenuItems.Add( this.mnicDelete );
			this.listContextMenu.MenuItems.Add( this.menuItem3 );
			this.listContextMenu.MenuItems.Add( this.mnicProtectUnprotect );
			this.listContextMenu.MenuItems.Add( this.menuItem6 );
			this.listContextMenu.MenuItems.Add( this.mnicShowDownloadedOnly );
			this.listContextMenu.Popup += new System.EventHandler( this.listContextMenu_Popup );
			// 
			// mnicActivate
			// 
			resources.ApplyResources( this.mnicActivate, "mnicActivate" );
			this.mnicActivate.Click += new System.EventHandler( this.mnuActivate_Click );
			// 
			// menuItem5
			// 
			resources.ApplyResources( this.menuItem5, "menuItem5" );
			// 
			// mnicDownload
			// 
			resources.ApplyResources( this.mnicDownload, "mnicDownload" );
			this.mnicDownload.Click += new System.EventHandler( this.mniDownload_Click );
			// 
			// mnicCopy
			// 
			resources.ApplyResources( this.mnicCopy, "mnicCopy" );
			this.mnicCopy.Click += new System.EventHandler( this.mniCopy_Click );
			// 
			// mnicDelete
			// 
			resources.ApplyResources( this.mnicDelete, "mnicDelete" );
			this.mnicDelete.Click += new System.EventHandler( this.mniDelete_Click );
			// 
			// menuItem3
			// 
			resources.ApplyResources( this.menuItem3, "menuItem3" );
			// 
			// mnicProtectUnprotect
			// 
			resources.ApplyResources( this.mnicProtectUnprotect, "mnicProtectUnprotect" );
			this.mnicProtectUnprotect.Click += new System.EventHandler( this.mniProtectUnprotect_Click );
			// 
			// menuItem6
			// 
			resources.ApplyResources( this.menuItem6, "menuItem6" );
			// 
			// mnicShowDownloadedOnly
			// 
			resources.ApplyResources( this.mnicShowDownloadedOnly, "mnicShowDownloadedOnly" );
			this.mnicShowDownloadedOnly.Click += new System.EventHandler( this.mniShowDownloadedOnly_Click );
			// 
			// BookControl1
			// 
			resources.ApplyResources( this.BookControl1, "BookControl1" );
			this.BookControl1.ContextMenu = this.listContextMenu;
			this.BookControl1.IconbarVisible = true;
			this.BookControl1.Name = "BookControl1";
			// 
			// SaveFileDlg
			// 
			resources.ApplyResources( this.SaveFileDlg, "SaveFileDlg" );
			// 
			// dialogSubtitle1
			// 
			resources.ApplyResources( this.dialogSubtitle1, "dialogSubtitle1" );
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			// 
			// EnclosuresManagerDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.BookControl1 );
			this.Controls.Add( this.dialogSubtitle1 );
			this.Menu = this.mainMenu1;
			this.Name = "EnclosuresManagerDialog";
			this.ResumeLayout( false );

		}

		#endregion

		private System.Windows.Forms.MainMenu mainMenu1;
		private DialogSubtitle dialogSubtitle1;
		private System.Windows.Forms.MenuItem mnuDone;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mniProtectUnprotect;
		private System.Windows.Forms.MenuItem mniCopy;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem mniDelete;
		private RALVOVIA.Books.BookControl BookControl1;
		private System.Windows.Forms.MenuItem mniDownload;
		private System.Windows.Forms.ContextMenu listContextMenu;
		private System.Windows.Forms.MenuItem mnicDownload;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnicProtectUnprotect;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnicCopy;
		private System.Windows.Forms.MenuItem mnicDelete;
		private System.Windows.Forms.MenuItem mnicActivate;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.SaveFileDialog SaveFileDlg;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mniShowDownloadedOnly;
		private System.Windows.Forms.MenuItem mniActivate;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnicShowDownloadedOnly;
	}
}
