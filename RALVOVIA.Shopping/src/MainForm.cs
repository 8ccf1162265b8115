/*
 * Starts the application window. The constructor shows the form, runs the activation and database
 * checks, and closes the form if either check fails. If both pass, it starts a one-shot timer
 * whose first tick opens the lists view. Each switch method hides the other view, creates its own
 * form only on first use, and reuses that form afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
  public partial class MainForm : Form
  {
    ShoppingListsForm mShoppingListsForm;
    ProductsForm mProductsForm;

    public MainForm ()
    {
      InitializeComponent ();
      Show ();
      if ( ! ProductActivationDialog.CheckActivation ( this ) ) { Close (); return; }
      if ( !DatabaseLocationDialog.CheckDatabase ( this ) ) { Close (); return; }
      ShoppingSession.Initialize ();
      // The 1 ms timer defers the first switch until after the constructor has returned.
      timerFocusStartForm.Enabled = true;
    }

    public void SwitchToLists ()
    {
      Cursor.Current = Cursors.WaitCursor;
      if ( mProductsForm != null )
        mProductsForm.Hide ();
      if ( mShoppingListsForm == null )
        mShoppingListsForm = new ShoppingListsForm ( this );
      mShoppingListsForm.Show ();
      Cursor.Current = null;
    }

    public void SwitchToProducts ()
    {
      Cursor.Current = Cursors.WaitCursor;
      if ( mShoppingListsForm != null )
        mShoppingListsForm.Hide ();
      if ( mProductsForm == null )
        mProductsForm = new ProductsForm ( this );
      mProductsForm.Search ();
      mProductsForm.Show ();
      Cursor.Current = null;
    }

    void timerFocusStartForm_Tick ( object sender, EventArgs e )
    {
      SwitchToLists ();
      // Disposing the timer after its first tick keeps it from firing again.
      timerFocusStartForm.Dispose ();
    }

    void a6Label1_DrawBackground ( Graphics g, Rectangle bounds )
    {
      watermark.DrawInForm ( g, bounds );
    }
  }
}
