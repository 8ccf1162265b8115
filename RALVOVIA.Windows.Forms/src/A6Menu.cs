/*
 * Callback types for menu item clicks and popups; the popup callback receives the item.
 */
using System.Runtime.Versioning;
using WForms = System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public delegate void A6MenuItemClickDelegate();
	public delegate void A6MenuItemPopupDelegate(A6MenuItem menu);
}
