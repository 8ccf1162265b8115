/*
 * A MenuItem that holds click and popup delegates and calls each one, if set, before the base
 * event. The popup delegate receives the item itself, so it can adjust that item before the menu
 * shows.
 */
using System;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms {
	
    public class A6MenuItem : MenuItem {
		
		private A6MenuItemClickDelegate mClickDelegate;
		private A6MenuItemPopupDelegate mPopupDelegate;

		public A6MenuItem(string text, A6MenuItemClickDelegate clickDelegate, A6MenuItemPopupDelegate popupDelegate) {
			this.Text = text;
			mClickDelegate = clickDelegate;
			mPopupDelegate = popupDelegate;
		}

		public A6MenuItem(string text, A6MenuItemClickDelegate clickDelegate) : this(text, clickDelegate, null) {

		}

		public A6MenuItemClickDelegate ClickDelegate {
			get { return mClickDelegate; }
			set { mClickDelegate = value; }
		}

		public A6MenuItemPopupDelegate PopupDelegate {
			get { return mPopupDelegate; }
			set { mPopupDelegate = value; }
		}

		protected override void OnClick(EventArgs e) {
            // The delegate runs before the Click handlers attached to the base event.
            if (mClickDelegate != null) mClickDelegate();
			base.OnClick (e);
		}

		protected override void OnPopup(EventArgs e) {
			if (mPopupDelegate != null) mPopupDelegate(this);
			base.OnPopup (e);
		}

	}

}
