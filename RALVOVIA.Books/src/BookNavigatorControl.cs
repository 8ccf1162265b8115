/*
 * Shows a strip of up to seven clickable icons, each of which calls a parameterless callback
 * supplied by the caller. To set them up, a caller clears all callbacks with BeginSetActions,
 * assigns the ones it wants, then calls EndSetActions. That shows only the icons that have a
 * callback and spreads them across the width. The constructor picks the images and the height (16
 * or 32 pixels) once, from the screen's vertical DPI, and OnResize keeps the height at that value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Books
{
	public class BookNavigatorControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private A6Watermark imgOne;
		private A6Watermark imgGuide;
		private A6Watermark imgSection;
		private A6Watermark imgLeft;
		private A6Watermark imgRight;
		private A6Watermark imgUp;
		private A6Watermark imgDown;
		private ImageList imlSmall;
		private ImageList imlBig;
		/// <summary>
		/// Set only in the constructor. When true, the control uses 32-pixel height and imlBig
		/// instead of 16 and imlSmall.
		/// </summary>
		private bool doubleSized;

		public delegate void ActionDelegate();

		private ActionDelegate mDelegateLeft;
		private ActionDelegate mDelegateRight;
		private ActionDelegate mDelegateUp;
		private ActionDelegate mDelegateDown;
		private ActionDelegate mDelegateOne;
		private ActionDelegate mDelegateGuide;
		private ActionDelegate mDelegateSection;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookNavigatorControl));
			this.imlSmall = new System.Windows.Forms.ImageList();
			this.imlBig = new System.Windows.Forms.ImageList();
			this.imgLeft = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgOne = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgUp = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgDown = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgGuide = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgSection = new RALVOVIA.Windows.Forms.A6Watermark();
			this.imgRight = new RALVOVIA.Windows.Forms.A6Watermark();
			this.SuspendLayout();
			// 
			// imlSmall
			// 
			this.imlSmall.Images.Clear();
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imlSmall.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			// 
			// imlBig
			// 
			this.imlBig.ImageSize = new System.Drawing.Size(32, 32);
			this.imlBig.Images.Clear();
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
			this.imlBig.Images.Add(((System.Drawing.Image)(resources.GetObject("resource13"))));
			// 
			// imgLeft
			// 
			this.imgLeft.BackColor = System.Drawing.Color.White;
			this.imgLeft.Location = new System.Drawing.Point(6, 0);
			this.imgLeft.Name = "imgLeft";
			this.imgLeft.OriginalImage = null;
			this.imgLeft.Size = new System.Drawing.Size(16, 16);
			this.imgLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgLeft.TabIndex = 0;
			this.imgLeft.TabStop = false;
			this.imgLeft.Visible = false;
			this.imgLeft.Click += new System.EventHandler(this.imgLeft_Click);
			// 
			// imgOne
			// 
			this.imgOne.BackColor = System.Drawing.Color.White;
			this.imgOne.Location = new System.Drawing.Point(59, 0);
			this.imgOne.Name = "imgOne";
			this.imgOne.OriginalImage = null;
			this.imgOne.Size = new System.Drawing.Size(16, 16);
			this.imgOne.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgOne.TabIndex = 1;
			this.imgOne.TabStop = false;
			this.imgOne.Visible = false;
			this.imgOne.Click += new System.EventHandler(this.imgOne_Click);
			// 
			// imgUp
			// 
			this.imgUp.BackColor = System.Drawing.Color.White;
			this.imgUp.Location = new System.Drawing.Point(149, 0);
			this.imgUp.Name = "imgUp";
			this.imgUp.OriginalImage = null;
			this.imgUp.Size = new System.Drawing.Size(16, 16);
			this.imgUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgUp.TabIndex = 2;
			this.imgUp.TabStop = false;
			this.imgUp.Visible = false;
			this.imgUp.Click += new System.EventHandler(this.imgUp_Click);
			// 
			// imgDown
			// 
			this.imgDown.BackColor = System.Drawing.Color.White;
			this.imgDown.Location = new System.Drawing.Point(167, 0);
			this.imgDown.Name = "imgDown";
			this.imgDown.OriginalImage = null;
			this.imgDown.Size = new System.Drawing.Size(16, 16);
			this.imgDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgDown.TabIndex = 3;
			this.imgDown.TabStop = false;
			this.imgDown.Visible = false;
			this.imgDown.Click += new System.EventHandler(this.imgDown_Click);
			// 
			// imgGuide
			// 
			this.imgGuide.BackColor = System.Drawing.Color.White;
			this.imgGuide.Location = new System.Drawing.Point(77, 0);
			this.imgGuide.Name = "imgGuide";
			this.imgGuide.OriginalImage = null;
			this.imgGuide.Size = new System.Drawing.Size(16, 16);
			this.imgGuide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgGuide.TabIndex = 4;
			this.imgGuide.TabStop = false;
			this.imgGuide.Visible = false;
			this.imgGuide.Click += new System.EventHandler(this.imgGuide_Click);
			// 
			// imgSection
			// 
			this.imgSection.BackColor = System.Drawing.Color.White;
			this.imgSection.Location = new System.Drawing.Point(95, 0);
			this.imgSection.Name = "imgSection";
			this.imgSection.OriginalImage = null;
			this.imgSection.Size = new System.Drawing.Size(16, 16);
			this.imgSection.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgSection.TabIndex = 5;
			this.imgSection.TabStop = false;
			this.imgSection.Visible = false;
			this.imgSection.Click += new System.EventHandler(this.imgSection_Click);
			// 
			// imgRight
			// 
			this.imgRight.BackColor = System.Drawing.Color.White;
			this.imgRight.Location = new System.Drawing.Point(222, 0);
			this.imgRight.Name = "imgRight";
			this.imgRight.OriginalImage = null;
			this.imgRight.Size = new System.Drawing.Size(16, 16);
			this.imgRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgRight.TabIndex = 6;
			this.imgRight.TabStop = false;
			this.imgRight.Visible = false;
			this.imgRight.Click += new System.EventHandler(this.imgRight_Click);
			// 
			// BookNavigatorControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.imgLeft);
			this.Controls.Add(this.imgOne);
			this.Controls.Add(this.imgUp);
			this.Controls.Add(this.imgDown);
			this.Controls.Add(this.imgGuide);
			this.Controls.Add(this.imgSection);
			this.Controls.Add(this.imgRight);
			this.ForeColor = System.Drawing.SystemColors.Window;
			this.Name = "BookNavigatorControl";
			this.Size = new System.Drawing.Size(240, 16);
			this.ResumeLayout(false);
		}

		public BookNavigatorControl()
		{
			InitializeComponent();
			// Only a DpiY strictly above 144 counts, so exactly 144 stays small.
			using (Graphics Graph = this.CreateGraphics())
				doubleSized = (Graph.DpiY > 144 ? true : false);

			this.Height = (doubleSized ? 32 : 16);

			// Makes every icon square at the control height. ReflowIcons later replaces the
			// widths.
			foreach (Control C in this.Controls)
				C.Height = C.Width = this.Height;

			// Each image index is tied to one icon (0 One, 1 Down, 2 Guide, 3 Left, 4 Right, 5
			// Section, 6 Up), so reordering the resources swaps the pictures.
			ImageList ImageList = (doubleSized ? imlBig : imlSmall);
			imgOne.OriginalImage = ImageList.Images[0];
			imgDown.OriginalImage = ImageList.Images[1];
			imgGuide.OriginalImage = ImageList.Images[2];
			imgLeft.OriginalImage = ImageList.Images[3];
			imgRight.OriginalImage = ImageList.Images[4];
			imgSection.OriginalImage = ImageList.Images[5];
			imgUp.OriginalImage = ImageList.Images[6];

			Color Hicolor = SystemColors.Highlight;
			// Blends the highlight colour halfway toward white using c/2+128 with integer
			// division. For example, (0,120,215) becomes (128,188,235), and 255 stays 255.
			Color Color = Color.FromArgb((int) (Hicolor.R / 2 + 128), (int) (Hicolor.G / 2 + 128), (int) (Hicolor.B / 2 + 128));
			foreach (Control C in this.Controls)
				C.BackColor = Color;
		}

		#region Properties

		public ActionDelegate DelegateLeft
		{
			get { return mDelegateLeft; }
			set { mDelegateLeft = value; }
		}

		public ActionDelegate DelegateRight
		{
			get { return mDelegateRight; }
			set { mDelegateRight = value; }
		}

		public ActionDelegate DelegateUp
		{
			get { return mDelegateUp; }
			set { mDelegateUp = value; }
		}

		public ActionDelegate DelegateDown
		{
			get { return mDelegateDown; }
			set { mDelegateDown = value; }
		}

		public ActionDelegate DelegateOne
		{
			get { return mDelegateOne; }
			set { mDelegateOne = value; }
		}

		public ActionDelegate DelegateGuide
		{
			get { return mDelegateGuide; }
			set { mDelegateGuide = value; }
		}

		public ActionDelegate DelegateSection
		{
			get { return mDelegateSection; }
			set { mDelegateSection = value; }
		}

		#endregion

		/// <summary>
		/// Clearing every callback means any icon not assigned again stays hidden. Visibility does
		/// not change until EndSetActions.
		/// </summary>
		public void BeginSetActions()
		{
			DelegateLeft = DelegateRight = DelegateUp = DelegateDown = DelegateOne = DelegateGuide = DelegateSection = null;
		}

		public void EndSetActions()
		{
			imgLeft.Visible = (mDelegateLeft != null);
			imgRight.Visible = (mDelegateRight != null);
			imgUp.Visible = (mDelegateUp != null);
			imgDown.Visible = (mDelegateDown != null);
			imgOne.Visible = (mDelegateOne != null);
			imgGuide.Visible = (mDelegateGuide != null);
			imgSection.Visible = (mDelegateSection != null);

			ReflowIcons();
		}

		#region Overrides

		protected override void OnResize(EventArgs e)
		{
			// Resets the height on every resize, so a layout cannot stretch the strip vertically.
			this.Height = (doubleSized ? 32 : 16);
			base.OnResize(e);
			ReflowIcons();
		}

		/// <summary>
		/// Lays out the visible icons in Controls order (Left, One, Up, Down, Guide, Section,
		/// Right), ignoring their designer Locations. With none visible it returns early, which
		/// avoids dividing by zero.
		/// </summary>
		private void ReflowIcons()
		{
			int IconCount = 0;
			foreach (Control C in this.Controls)
				if (C.Visible)
					IconCount++;
			
			if (IconCount == 0)
				return;

			// The division is done in integers before the result becomes a float. For example,
			// width 240 with 3 icons gives (240-2)/3 = 79, so the icons sit at 0, 80 and 160, and
			// leftover pixels fall at the right.
			float Width = (this.ClientRectangle.Width - (IconCount - 1)) / IconCount;
			float Offset = 0f;
			foreach (Control C in this.Controls)
				if (C.Visible)
				{
					C.Left = (int) (Offset);
					C.Width = (int) (Width);

					Offset += (Width + 1);
				}
		}

		#endregion

		/// <summary>
		/// The null check is needed because a setter can assign null after EndSetActions while the
		/// icon is still visible.
		/// </summary>
		private void imgLeft_Click(object sender, EventArgs e)
		{
			if (mDelegateLeft != null)
				mDelegateLeft();
		}

		private void imgOne_Click(object sender, EventArgs e)
		{
			if (mDelegateOne != null)
				mDelegateOne();
		}

		private void imgGuide_Click(object sender, EventArgs e)
		{
			if (mDelegateGuide != null)
				mDelegateGuide();
		}

		private void imgSection_Click(object sender, EventArgs e)
		{
			if (mDelegateSection != null)
				mDelegateSection();
		}

		private void imgUp_Click(object sender, EventArgs e)
		{
			if (mDelegateUp != null)
				mDelegateUp();
		}

		private void imgDown_Click(object sender, EventArgs e)
		{
			if (mDelegateDown != null)
				mDelegateDown();
		}

		private void imgRight_Click(object sender, EventArgs e)
		{
			if (mDelegateRight != null)
				mDelegateRight();
		}
	}
}
