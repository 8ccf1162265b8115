using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using Xunit;

namespace RALVOVIA.Tests.WindowsForms
{
    [Collection("WinForms")]
    public class ImageComboTests
    {
        class Combo : ImageCombo
        {
            public void Press() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)); }
        }

        /// <summary>While the combo's menu is open (Mono tracks it in a loop of its own, holding
        /// the tracker on the form), chooses the entry at index and closes the menu as a tap would.</summary>
        static void ChooseWhenOpen(Control owner, int index)
        {
            // Waits off the UI thread and posts the choice, which the menu's own loop dispatches
            // (Application.Idle does not come while other messages keep arriving).
            Form form = owner.FindForm();
            PropertyInfo active = typeof(Control).GetProperty("ActiveTracker", BindingFlags.Instance | BindingFlags.NonPublic);
            new System.Threading.Thread(delegate () {
                for (int i = 0; i < 200; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    object tracker = active.GetValue(form, null);
                    if (tracker == null) continue;
                    form.BeginInvoke((MethodInvoker)delegate {
                        Menu menu = (Menu)tracker.GetType().GetField("TopMenu").GetValue(tracker);
                        menu.MenuItems[index].PerformClick();
                        tracker.GetType().GetMethod("Deactivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tracker, null);
                    });
                    return;
                }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void ChoosingAnotherItemRaisesSelectionChanged()
        {
            using (Form form = new Form())
            {
                Combo combo = new Combo();
                combo.Items.Add(new ImageComboItem("Food", new Bitmap(16, 16)));
                combo.Items.Add(new ImageComboItem("Other", null));
                form.Controls.Add(combo);
                form.Show();
                int changes = 0;
                combo.SelectionChanged += delegate { changes++; };
                ChooseWhenOpen(combo, 1);
                combo.Press();
                Assert.Equal(1, changes);
            }
        }
    }
}
