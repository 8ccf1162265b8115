// Stand-in for Microsoft.WindowsCE.Forms.InputPanel (the Windows Mobile soft keyboard, SIP), which
// exists only on the device: a desktop has no soft keyboard, so the panel is a strip at the bottom
// of the screen's working area that takes space from VisibleDesktop while Enabled.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        /// <summary>Height of the device's soft keyboard on a 240x320 screen.</summary>
        const int PanelHeight = 80;

        bool enabled;

        public InputPanel() { }

        public event EventHandler EnabledChanged;

        /// <summary>Gets/sets whether the soft keyboard is shown; a change raises EnabledChanged.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value) return;
                enabled = value;
                if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Where the soft keyboard sits: the bottom strip of the working area.</summary>
        public Rectangle Bounds
        {
            get
            {
                Rectangle wa = Screen.PrimaryScreen.WorkingArea;
                return new Rectangle(wa.Left, wa.Bottom - PanelHeight, wa.Width, PanelHeight);
            }
        }

        /// <summary>The working area less the keyboard while it is shown.</summary>
        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle wa = Screen.PrimaryScreen.WorkingArea;
                if (enabled) wa.Height -= PanelHeight;
                return wa;
            }
        }
    }
}
