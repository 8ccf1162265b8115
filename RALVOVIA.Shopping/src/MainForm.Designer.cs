namespace RALVOVIA.Shopping
{
  partial class MainForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose ( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose ();
      }
      base.Dispose ( disposing );
    }

    private void InitializeComponent ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager ( typeof ( MainForm ) );
      this.timerFocusStartForm = new System.Windows.Forms.Timer ();
      this.mainMenu1 = new System.Windows.Forms.MainMenu ();
      this.menuItem1 = new System.Windows.Forms.MenuItem ();
      this.menuItem2 = new System.Windows.Forms.MenuItem ();
      this.watermark = new RALVOVIA.Windows.Forms.A6Watermark ();
      this.a6Label1 = new RALVOVIA.Windows.Forms.A6Label ();
      this.SuspendLayout ();
      // 
      // timerFocusStartForm
      // 
      this.timerFocusStartForm.Interval = 1;
      this.timerFocusStartForm.Tick += new System.EventHandler ( this.timerFocusStartForm_Tick );
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add ( this.menuItem1 );
      this.mainMenu1.MenuItems.Add ( this.menuItem2 );
      // 
      // menuItem1
      // 
      resources.ApplyResources ( this.menuItem1, "menuItem1" );
      // 
      // menuItem2
      // 
      resources.ApplyResources ( this.menuItem2, "menuItem2" );
      // 
      // watermark
      // 
      resources.ApplyResources ( this.watermark, "watermark" );
      this.watermark.Name = "watermark";
      this.watermark.OriginalImage = ( ( System.Drawing.Image ) ( resources.GetObject ( "watermark.OriginalImage" ) ) );
      this.watermark.TabStop = false;
      // 
      // a6Label1
      // 
      resources.ApplyResources ( this.a6Label1, "a6Label1" );
      this.a6Label1.ForeColor = System.Drawing.SystemColors.Highlight;
      this.a6Label1.Name = "a6Label1";
      this.a6Label1.TabStop = false;
      this.a6Label1.TextAlign = RALVOVIA.Windows.Forms.Alignment.BottomCenter;
      this.a6Label1.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate ( this.a6Label1_DrawBackground );
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF ( 96F, 96F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources ( this, "$this" );
      this.Controls.Add ( this.a6Label1 );
      this.Controls.Add ( this.watermark );
      this.KeyPreview = true;
      this.Menu = this.mainMenu1;
      this.Name = "MainForm";
      this.ResumeLayout ( false );
    }

    private System.Windows.Forms.Timer timerFocusStartForm;
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItem2;
    private RALVOVIA.Windows.Forms.A6Watermark watermark;
    private RALVOVIA.Windows.Forms.A6Label a6Label1;
  }
}
