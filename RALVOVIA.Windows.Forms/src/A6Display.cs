using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6Display : UserControl
	{
		#region Display Fields
		MainMenu				mMenu; 
		#endregion

		#region Display Constructors
		/// <summary>
		/// With no MainForm yet, Parent stays null and DesignMode reports true.
		/// </summary>
		public A6Display()  :  base()
		{
			// We set our parent to the created main form, and our dock
			//  style to fill
			Parent = A6Form.MainForm;
			Dock = DockStyle.Fill;
		}
		#endregion

		#region Public Display properties
		public bool DesignMode
		{
			get
			{
				return ((Parent == null) ||
						(!(Parent is A6Form)));
			}
		}
		#endregion

		#region Public Display Functions
		public virtual MainMenu Menu
		{
			get
			{
				// Built once; a CreateMenu returning null, as the base one does, is called again
				// on every read.
				if (mMenu == null)
				{
					// We create the menu in the derived class
					mMenu = CreateMenu();
				}

				return mMenu;
			}
		}

		public virtual void PrepareMenus()
		{
			// Only derived displays need to implement this function
		}

		/// <summary>
		/// The main form is told last, once this display is in front and focus is cleared.
		/// </summary>
		public void Show()
		{
			// We bring this control to the front
			BringToFront();

			// We force the base class to show this display control
			base.Show();

			// Clear out the focused control
			A6Control.FocusControl = null;

			// We tell the main form to react to this display change
			A6Form.MainForm.ReactToDisplayChange();
		}
		#endregion

		#region Protected Display Functions
		protected virtual MainMenu CreateMenu()
		{
			// There is no menu created at the A6Display base class level
			return null;
		}
		#endregion

		#region Control Overrides
		/// <summary>
		/// Left empty so the background is painted only in OnPaint, which clears it with BackColor.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do nothing
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// We clear this control with our backcolor
			e.Graphics.Clear(BackColor);
		}

		protected override void OnClick(EventArgs e)
		{
			// Take the focus who knows where it was before
			Focus();

			// Call base function
			base.OnClick(e);
		}
		#endregion
	}
}
