/*
 * Hosts one active display at Controls index 0 and mirrors its menu and docking. The constructor
 * publishes itself as MainForm, through which A6DisplayOk calls ReactToDisplayChange after
 * editing. A foreground close while an A6DisplayOk is current becomes OK and is cancelled. Soft
 * input panel changes re-dock the display above the panel.
 */
namespace RALVOVIA.Windows.Forms
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using Microsoft.WindowsCE.Forms;
    using System.ComponentModel;

    /// <summary>
    /// FormMain, having a fixed structure of Menu and User-Canvas.
    /// Current User-Canvas (Control) which is Edited, is the control at index 0: use CurrentDisplay.
    /// </summary>
    public class A6Form : Form
    {
        [DllImport("coredll.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Set by each constructor, so it refers to the most recently created form.
        /// </summary>
        public static A6Form MainForm;

        public A6Form()
        {
            MainForm = this;
            this.Menu = new MainMenu();
            this.input.EnabledChanged += new EventHandler(input_EnabledChanged);
            this.Show();
            this.Update();
        }

        private InputPanel input = new InputPanel();

        public A6Display CurrentDisplay
        {
            get
            {
                return this.Controls[0] as A6Display;
            }
        }

        protected internal void ReactToDisplayChange()
        {
            // An OK display gets no minimize box, so its close reaches OnClosing, which maps it to
            // OK.
            MainForm.MinimizeBox = (this.CurrentDisplay as A6DisplayOk) == null;
            this.input.Enabled = false;
            this.Menu = this.CurrentDisplay.Menu;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (A6Form.GetForegroundWindow() == this.Handle)
            {
                A6Display disp = this.CurrentDisplay;
                if (disp is A6DisplayOk)
                {
                    ((A6DisplayOk)disp).OK();
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            this.input.Enabled = false;
            // Null arguments are fine because the handler reads only the panel and the display;
            // here it re-docks the display to Fill.
            input_EnabledChanged(null, null);
            base.OnActivated(e);
        }

        public virtual void PrepareMenus()
        {
            this.CurrentDisplay.PrepareMenus();
        }

        private void Menu_Popup(object sender, EventArgs e)
        {
            A6MenuItem mpop = sender as A6MenuItem;

            int n = mpop.MenuItems.Count;
            // n is taken first, so the separator added for a popup without a click delegate
            // survives the removal of the old items.
            if (mpop.ClickDelegate == null)
            {
                mpop.MenuItems.Add(new A6MenuItemSeparator());
            }
            for (int i = 0; i < n; i++)
            {
                mpop.MenuItems.RemoveAt(0);
            }
            this.PrepareMenus();

            // Ensure no doubled separators
            bool s = true;
            // Walking backwards, s means the item after was a separator or the end, so
            // [-,A,-,-,B,-] becomes [-,A,-,B], and the leading one is dropped below.
            for (int i = mpop.MenuItems.Count - 1; i >= 0; i--)
            {
                bool t = mpop.MenuItems[i].Text == "-";
                if (s)
                {
                    if (t)
                    {
                        mpop.MenuItems.RemoveAt(i);
                    }
                }
                s = t;
            }

            if (s && (mpop.MenuItems.Count != 0))
            {
                mpop.MenuItems.RemoveAt(0);
            }
        }

        private void input_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Controls.Count == 0)
            {
                return;
            }

            if (this.input.Enabled)
            {
                this.CurrentDisplay.Dock = DockStyle.Top;
                // Height fills the visible desktop below the display's top, e.g. 200 - 26 = 174.
                this.CurrentDisplay.Height = this.input.VisibleDesktop.Height - this.CurrentDisplay.Top;
            }
            else
            {
                this.CurrentDisplay.Dock = DockStyle.Fill;
            }
        }
    }
}
