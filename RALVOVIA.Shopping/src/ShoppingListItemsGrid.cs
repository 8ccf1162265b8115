/*
 * Shows a shopping list's items in an editable grid with check, product, quantity, format and
 * price columns. Each column reads and writes a ShoppingListItem through a static getter and an
 * inline setter. Setting ShoppingList copies its items, sorts them by the current sort column and
 * direction, and hands the sorted copy to the grid. A header click re-sorts. Edits to quantity,
 * format or price save the item and raise TotalChanged so a listener can refresh the total.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
  class ShoppingListItemsGrid : A6Grid
  {
    ShoppingList mShoppingList;

    public delegate void TotalChangedDelegate ();
    public event TotalChangedDelegate TotalChanged;

    public ShoppingListItemsGrid ()
    {
      SelectWholeLines = false;
      base.LineHeight = LineHeight;
      SelColumn = 3;
      // The check column's width scales with Dpi in the same way as LineHeight, so at Dpi 192 it
      // is 32.
      Columns.Add ( new A6GridColumnBool ( "", 16 * Dpi / 96, GetBoolValue, SetBoolValue ) );
      Columns.Add ( new A6GridColumnString ( Properties.Resources.Product, .45f, StringAlignment.Near, GetProduct, null ) );
      Columns.Add ( new A6GridColumnInt ( Properties.Resources.Qty, .11f, GetQuantity, delegate ( object item, int v ) { ( item as ShoppingListItem ).Quantity = v; ( item as ShoppingListItem ).Update (); OnTotalChanged (); } ) );
      Columns.Add ( new A6GridColumnMenu ( Properties.Resources.Format, .3f, GetFormat, delegate ( object item, string v, int itemIndex )
      {
        // The chosen menu index looks up the price in Product.Formats, so the menu order built by
        // GetFormatList must match Formats. The line is redrawn because its price cell changes
        // too.
        ShoppingListItem sli = item as ShoppingListItem;
        ( item as ShoppingListItem ).Format = v;
        ( item as ShoppingListItem ).UnitPrice = sli.Product.Formats[ itemIndex ].Price;
        ( item as ShoppingListItem ).Update ();
        InvalidateLine ( SelLine );
        OnTotalChanged ();
      }, GetFormatList ) );
      Columns.Add ( new A6GridColumnMoney ( Properties.Resources.Price, .25f, GetUnitPrice, delegate ( object item, double v )
      {
        ShoppingListItem sli = item as ShoppingListItem;
        sli.UnitPrice = v;
        sli.Update ();
        OnTotalChanged ();
        foreach ( ProductFormat pfa in sli.Product.Formats )
          if ( pfa.Name == sli.Format )
          {
            break;
          }
      } ) );
      SortColumn = 2;
    }

    public ShoppingList ShoppingList
    {
      set { mShoppingList = value; Sort (); }
      get { return mShoppingList; }
    }

    public int LineHeight
    {
      // Integer division truncates: Dpi 120 gives 16*120/96 = 20.
      get { return 16 * Dpi / 96; }
    }

    void OnTotalChanged ()
    {
      if ( TotalChanged != null ) TotalChanged ();
    }

    void Sort ()
    {
      if ( mShoppingList == null ) return;
      // Sorting a copy leaves mShoppingList.Items in its stored order.
      List<ShoppingListItem> list = new List<ShoppingListItem> ( mShoppingList.Items );
      list.Sort ( delegate ( ShoppingListItem a, ShoppingListItem b )
      {
        int r;
        switch ( SortColumn )
        {
          case 0: r = a.Checked.CompareTo ( b.Checked ); break;
          // Column 1 and any index not listed sort by product name.
          default: r = a.Product.Name.CompareTo ( b.Product.Name ); break;
          case 2: r = a.Quantity.CompareTo ( b.Quantity ); break;
          case 3: r = a.Format.CompareTo ( b.Format ); break;
          case 4: r = a.Total.CompareTo ( b.Total ); break;
        }
        // Negating the comparison reverses the order for a descending sort.
        if ( SortDirection == System.ComponentModel.ListSortDirection.Descending ) r = -r;
        return r;
      } );
      List = list;
    }

    protected override void OnHeaderClicked ()
    {
      Sort ();
    }

    static bool GetBoolValue ( object item ) { return ( item as ShoppingListItem ).Checked; }
    /// <summary>
    /// Checking an item saves it, but this setter does not raise TotalChanged.
    /// </summary>
    static void SetBoolValue ( object item, bool v ) { ( item as ShoppingListItem ).Checked = v; ( item as ShoppingListItem ).Update (); }
    static string GetProduct ( object item ) { return ( item as ShoppingListItem ).Product.Name; }
    static int GetQuantity ( object item ) { return ( item as ShoppingListItem ).Quantity; }
    static string GetFormat ( object item ) { return ( item as ShoppingListItem ).Format; }
    static List<string> GetFormatList ( object item )
    {
      List<string> list = new List<string> ();
      foreach ( ProductFormat pf in ( item as ShoppingListItem ).Product.Formats )
        list.Add ( pf.Name );
      return list;
    }
    static double GetUnitPrice ( object item ) { return ( item as ShoppingListItem ).UnitPrice; }
  }
}
