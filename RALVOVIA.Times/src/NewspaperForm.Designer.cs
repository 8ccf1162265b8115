#region Using directives

using RALVOVIA.Books;
using RALVOVIA.Corelib;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine.A6Objects;
using RALVOVIA.NewsAgent.NewsEngine.A6Objects.Filters;
using RALVOVIA.Windows.Forms;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

#endregion

namespace RALVOVIA.Times
{
	public class NewspaperForm : Form
	{
		private System.ComponentModel.IContainer components;

		private MainMenu mainMenu1;
		private NewspaperControl newspaperControl;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			mainMenu1 = new MainMenu();
			newspaperControl = new NewspaperControl();
			SuspendLayout();
			// 
			// bookControl
			// 
			newspaperControl.Dock = DockStyle.Fill;
			newspaperControl.Location = new Point(0, 0);
			newspaperControl.Name = "bookControl";
			newspaperControl.Size = new Size(240, 268);
			newspaperControl.TabIndex = 0;
			newspaperControl.Text = "bookControl1";
			// 
			// NewspaperForm
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoScroll = true;
			ClientSize = new Size(240, 268);
			Controls.Add(newspaperControl);
			Name = "NewspaperForm";
			Text = "Λ6•Times";
			ResumeLayout(false);
		}

		#endregion

		public NewspaperForm()
		{
			InitializeComponent();
			
			Show();
			Update();
			
			Globals.NewspaperControl = newspaperControl;

			if (DateTime.Now.CompareTo(new DateTime(2006, 6, 17)) > 0)
			{
				newspaperControl.Book = new BetaOverMessageBook();
				return;
			}

			if (!File.Exists(NewsAgent.NewsEngine.Options.Database))
			{
				NewsAgent.NewsEngine.Options.Alien6Root = new DatabaseLocationDialog().ShowDialog(this);
			}

			mainMenu1.MenuItems.Add(mnuGuide);
			mainMenu1.MenuItems.Add(mnuMenu);
			Menu = mainMenu1;

			newspaperControl.ContextMenu = new ContextMenu();
			PrepareMenu(newspaperControl.ContextMenu);
			PrepareMenu(mnuMenu);
			mnuMenu.Popup += mnuMenu_Popup;
			newspaperControl.ContextMenu.Popup += ContextMenu_Popup;

			SetFullScreen(NewsAgent.NewsEngine.Options.FullScreen);

			newspaperControl.Book = new FrontPageBook();
			_ = Globals.Session;
		}

		public void ChangeLeftMenu(A6MenuItem menu)
		{
			if (menu == null)
				return;
			MenuItem navigationMenu = mainMenu1.MenuItems[1];
			mainMenu1.MenuItems.Clear();
			mainMenu1.MenuItems.Add(menu);
			mainMenu1.MenuItems.Add(navigationMenu);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			try { Fonts.DisposeAllFonts(); } catch { }
			try { Globals.Dispose(); } catch { }
			try { base.OnClosing(e); } catch { }
		}

		private void ContextMenu_Popup(object sender, EventArgs e)
		{
			newspaperControl.ContextMenu.MenuItems.Clear();
			PrepareMenu(newspaperControl.ContextMenu);
		}

		private void mnuMenu_Popup(object sender, EventArgs e)
		{
			PrepareMenu(mnuMenu);
		}

		private void PrepareMenu(Menu menu)
		{
			int n = menu.MenuItems.Count;

			newspaperControl.PrepareMenu(menu);

			menu.MenuItems.Add(new A6MenuItem(
				Resources.ConfigNewspaper,
				delegate
				{
					new ConfigNewspaperDialog().ShowDialog(this);
					Globals.ResetSortedSections();
					newspaperControl.GotoSectionGuide(true);
				}));

			menu.MenuItems.Add(new A6MenuItem(
				"Options...",
				delegate
				{
					if (new OptionsDialog().ShowDialog(this))
					{
						newspaperControl.IconbarVisible = NewsAgent.NewsEngine.Options.ShowIconBar;
					}
					newspaperControl.Book.Rebuild();
				}));

			menu.MenuItems.Add(new A6MenuItemSeparator());

			if (NewsAgent.NewsEngine.Options.FullScreen)
			{
				menu.MenuItems.Add(new A6MenuItem(
					Resources.FullScreen,
					true,
					true,
					delegate
					{
						SetFullScreen(false);
					}));
			}
			else
			{
				menu.MenuItems.Add(new A6MenuItem(
					Resources.FullScreen,
					true,
					false,
					delegate
					{
						SetFullScreen(true);
					}));
			}

			menu.MenuItems.Add(new A6MenuItemSeparator());

			menu.MenuItems.Add(new A6MenuItem(
				Resources.About,
				newspaperControl.GotoAbout));

			for (int i = 0; i < n; i++)
			{
				menu.MenuItems.RemoveAt(0);
			}
		}

		private void SetFullScreen(bool b)
		{
			NewsAgent.NewsEngine.Options.FullScreen = b;
			if (b)
			{
				WindowState = FormWindowState.Maximized;
				Menu = null;
			}
			else
			{
				WindowState = FormWindowState.Normal;
				Menu = mainMenu1;
			}
		}

		private A6MenuItem mnuGuide = new A6MenuItem("Guide");
		private A6MenuItem mnuMenu = new A6MenuItem("Menu");
	}
}
