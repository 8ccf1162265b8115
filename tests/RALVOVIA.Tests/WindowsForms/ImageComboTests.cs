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
            EventHandler idle = null;
            idle = delegate {
                object tracker = typeof(Control).GetProperty("ActiveTracker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner.FindForm(), null);
                if (tracker == null) return;
                Application.Idle -= idle;
                Menu menu = (Menu)tracker.GetType().GetField("TopMenu").GetValue(tracker);
                menu.MenuItems[index].PerformClick();
                tracker.GetType().GetMethod("Deactivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tracker, null);
            };
            Application.Idle += idle;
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
