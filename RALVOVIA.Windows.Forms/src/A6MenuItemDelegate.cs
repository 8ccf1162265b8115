/*
 * Declares a parameterless void callback, the shape of the OK and Cancel handlers.
 */
namespace RALVOVIA.Windows.Forms
{
    public delegate void A6MenuItemDelegate();
}
