/*
 * A menu item with the text "-", which Windows Forms draws as a separator line, and with no click
 * action.
 */
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms {
    public class A6MenuItemSeparator : A6MenuItem {

        public A6MenuItemSeparator() : base("-", null) { }
		
	}
}
