// Stand-in for Windows Mobile's contact chooser (Microsoft.WindowsMobile.Forms.ChooseContactDialog), which
// exists only on the device: a plain dialog listing the contacts of the Pocket Outlook stand-in's store.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : Component
    {
        public bool HideNew { get; set; }

        public bool ChooseContactOnly { get; set; }

        public Form Owner { get; set; }

        public Contact SelectedContact { get; set; }

        /// <summary>Lists the contacts; OK (or a double click) with a contact chosen sets SelectedContact.</summary>
        public DialogResult ShowDialog()
        {
            using (Form form = new Form())
            using (ListBox list = new ListBox())
            {
                form.Text = "Choose contact";
                form.ClientSize = new Size(240, 268);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                list.Dock = DockStyle.Fill;
                using (OutlookSession session = new OutlookSession())
                    foreach (Contact c in session.Contacts)
                        list.Items.Add(c);
                list.DoubleClick += delegate { if (list.SelectedItem != null) form.DialogResult = DialogResult.OK; };
                MainMenu menu = new MainMenu();
                menu.MenuItems.Add("OK", delegate { if (list.SelectedItem != null) form.DialogResult = DialogResult.OK; });
                menu.MenuItems.Add("Cancel", delegate { form.DialogResult = DialogResult.Cancel; });
                form.Menu = menu;
                form.Controls.Add(list);
                DialogResult result = Owner != null ? form.ShowDialog(Owner) : form.ShowDialog();
                if (result == DialogResult.OK)
                    SelectedContact = (Contact)list.SelectedItem;
                return result;
            }
        }
    }
}
