/*
 * A TextBox with its own context menu of edit commands, built from A6MenuItem delegates and
 * enabled on each popup according to the selection and text. Arrow keys at the start or end of the
 * text move focus to the previous or next control. Enter moves forward unless AcceptsReturn is
 * set. Gaining and losing focus call Utils.SipShowIM, with errors ignored.
 */
using System;
using System.Windows.Forms;

using RALVOVIA.Windows.Forms.Properties;

namespace RALVOVIA.Windows.Forms {
    public class A6TextBox : TextBox {
        public A6TextBox() {
            // If building the menu throws, the error is swallowed and the box has no context menu.
            try 
            {
               ContextMenu menu = new ContextMenu();
               menu.MenuItems.Add(new A6MenuItem(Resources.Undo, Undo));
               menu.MenuItems.Add(new A6MenuItem(Resources.Cut, Cut));
               menu.MenuItems.Add(new A6MenuItem(Resources.Copy, Copy));
               menu.MenuItems.Add(new A6MenuItem(Resources.Paste, Paste));
               menu.MenuItems.Add(new A6MenuItem(Resources.Clear, Clear));
               // Focus follows SelectAll so the selection stays visible after the menu closes.
               menu.MenuItems.Add(new A6MenuItem(Resources.SelectAll, () => { this.SelectAll(); this.Focus(); }));
               menu.Popup += new EventHandler(menu_Popup);
               this.ContextMenu = menu;
            } catch{}
        }

        public void Cut() {
            Clipboard.SetDataObject(SelectedText); SelectedText = string.Empty;
        }

        public void Copy() {
            Clipboard.SetDataObject(SelectedText);
        }

        public void Paste() {
            IDataObject data = Clipboard.GetDataObject();
            string val = data == null ? null : (string)data.GetData(DataFormats.Text, true);
            // A MaxLength of 0 means no limit. Otherwise the text after pasting must fit, e.g.
            // MaxLength 10, text 8, selection 2, paste 4 gives 10, which is allowed.
            if (val != null && (MaxLength == 0 || TextLength - SelectionLength + val.Length <= MaxLength))
                SelectedText = val;
        }

        public void Clear() {
            SelectedText = string.Empty;
        }

        private void menu_Popup(object sender, EventArgs e) {
            // These indexes follow the order of items in the constructor: 1 Cut, 2 Copy, 4 Clear,
            // 5 Select All. Undo and Paste stay enabled.
            ContextMenu.MenuItems[1].Enabled = SelectionLength != 0;
            ContextMenu.MenuItems[2].Enabled = SelectionLength != 0;
            ContextMenu.MenuItems[4].Enabled = SelectionLength != 0;
            ContextMenu.MenuItems[5].Enabled = TextLength != 0;
        }

        protected override void OnGotFocus(EventArgs e) {
           try 
            {
                base.OnGotFocus(e);
                Utils.SipShowIM(1);
            } catch{}
        }
        
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            if (e.Handled) return;
            switch (e.KeyCode) {
                case Keys.Left: case Keys.Up:
                    // Focus moves back only when the caret is at the very start with nothing
                    // selected. Up is handled like Left.
                    if (SelectionStart == 0 && SelectionLength == 0) 
                    {
                        TopLevelControl.SelectNextControl(this, false, true, true, true);
                        e.Handled = true; 
                    }
                    break;
                case Keys.Right: case Keys.Down:
                    // Focus moves forward only when the caret is at the end with nothing selected.
                    if (SelectionStart == Text.Length && SelectionLength == 0)
                    {
                        TopLevelControl.SelectNextControl(this, true, true, true, true);
                        e.Handled = true;
                    }
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
            if (e.Handled) return;
            if (e.KeyChar == '\r' && !AcceptsReturn)
                TopLevelControl.SelectNextControl(this, true, true, true, true);
        }

        protected override void OnLostFocus(EventArgs e) {
            try
            {
                base.OnLostFocus(e);
                Utils.SipShowIM(0);
            }catch{}
        }
    }
}
