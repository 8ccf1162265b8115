// Stand-in for Microsoft.WindowsCE.Forms.Notification (.NET Compact Framework): the device's
// notification balloon. Here a small window shows the caption, the text of the HTML body and one
// button per <input type=button> in it; a button raises ResponseSubmitted with its name. The window
// hides after InitialDuration seconds and closes when the notification is disposed.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);

    public class ResponseSubmittedEventArgs : EventArgs
    {
        private readonly string mResponse;

        public ResponseSubmittedEventArgs(string response)
        {
            mResponse = response;
        }

        /// <summary>The name of the button the user pressed.</summary>
        public string Response
        {
            get { return mResponse; }
        }
    }

    public class Notification : Component
    {
        private string mCaption = string.Empty;
        private string mText = string.Empty;
        private Icon mIcon;
        private int mInitialDuration;
        private bool mVisible;
        private Form mWindow;
        private Timer mTimer;

        public event ResponseSubmittedEventHandler ResponseSubmitted;

        public string Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }

        /// <summary>The body, in HTML.</summary>
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        public Icon Icon
        {
            get { return mIcon; }
            set { mIcon = value; }
        }

        /// <summary>Seconds the notification stays shown; 0 keeps it until it is answered.</summary>
        public int InitialDuration
        {
            get { return mInitialDuration; }
            set { mInitialDuration = value; }
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                OnUiThread(value ? new MethodInvoker(ShowWindow) : new MethodInvoker(HideWindow));
            }
        }

        /// <summary>Body text with the tags taken out; line breaks for br, p and div.</summary>
        private static string PlainText(string html)
        {
            string s = Regex.Replace(html, @"<form.*", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(br|/p|/div)\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", string.Empty);
            return System.Net.WebUtility.HtmlDecode(s).Trim();
        }

        // Form windows must be made on the thread running the message loop; the engine may raise
        // its messages from a worker thread.
        private static void OnUiThread(MethodInvoker action)
        {
            Form ui = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (ui != null && ui.InvokeRequired)
                ui.BeginInvoke(action);
            else
                action();
        }

        private void ShowWindow()
        {
            if (mWindow == null)
                mWindow = BuildWindow();
            mWindow.Show();
            if (mInitialDuration > 0)
            {
                mTimer = new Timer();
                mTimer.Interval = mInitialDuration * 1000;
                mTimer.Tick += delegate { mTimer.Stop(); HideWindow(); };
                mTimer.Start();
            }
        }

        private void HideWindow()
        {
            if (mTimer != null)
                mTimer.Stop();
            if (mWindow != null && !mWindow.IsDisposed)
                mWindow.Hide();
        }

        private Form BuildWindow()
        {
            Form window = new Form();
            window.Text = mCaption;
            window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            window.StartPosition = FormStartPosition.Manual;
            window.ClientSize = new Size(220, 110);
            window.Location = new Point(10, 60);
            window.TopMost = true;
            if (mIcon != null)
                window.Icon = mIcon;

            Label label = new Label();
            label.Text = PlainText(mText);
            label.SetBounds(4, 4, 212, 72);
            window.Controls.Add(label);

            int x = 216;
            foreach (Match m in Regex.Matches(mText, @"<input[^>]*type\s*=\s*['""]?button[^>]*>", RegexOptions.IgnoreCase))
            {
                Button button = new Button();
                button.Text = Attribute(m.Value, "value");
                string name = Attribute(m.Value, "name");
                button.Click += delegate { OnResponseSubmitted(name); };
                button.SetBounds(x - 70, 80, 70, 24);
                x -= 74;
                window.Controls.Add(button);
            }
            return window;
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, name + @"\s*=\s*(?:'([^']*)'|""([^""]*)""|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!m.Success)
                return string.Empty;
            return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
        }

        private void OnResponseSubmitted(string response)
        {
            if (ResponseSubmitted != null)
                ResponseSubmitted(this, new ResponseSubmittedEventArgs(response));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mTimer != null)
                    mTimer.Dispose();
                // Closed after the click that may have led here has finished.
                Form window = mWindow;
                if (window != null && !window.IsDisposed && window.IsHandleCreated)
                    window.BeginInvoke(new MethodInvoker(window.Dispose));
                else if (window != null)
                    window.Dispose();
                mTimer = null;
                mWindow = null;
            }
            base.Dispose(disposing);
        }
    }
}
