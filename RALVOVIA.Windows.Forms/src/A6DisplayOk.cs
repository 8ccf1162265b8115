namespace RALVOVIA.Windows.Forms
{
    using System.Windows.Forms;

    /// <summary>
    /// A class to get reactions when finishing editing, by showing it in stead of the FormMain.
    /// </summary>
    public class A6DisplayOk : A6Display
    {
        /// <summary>
        /// To perform a possible edit: perform its own message loop until finished editing
        /// </summary>
        /// <returns>
        ///  true if ok was pressed: something should happen
        ///  false if cancel was pressed: nothing should happen
        /// </returns>
        protected virtual bool Edit()
        {
            this.Show();
            this.editing = true;
            this.okPressed = false;
            while (this.editing)
            {
                // Runs a nested message loop until OK or Cancel clears the editing flag.
                Application.DoEvents();
            }

            // The display is disposed before the main window takes the next current display's
            // menu.
            this.Dispose();
            A6Form.MainForm.ReactToDisplayChange();
            return this.okPressed;
        }

        private bool editing = false;
        private bool okPressed = false;

        protected internal virtual void OK()
        {
            this.editing = false;
            this.okPressed = true;
        }

        protected virtual void Cancel()
        {
            this.editing = false;
            this.okPressed = false;
        }

        protected override MainMenu CreateMenu()
        {
            MainMenu fm = new MainMenu();
            fm.MenuItems.Add(new A6MenuItem("OK", OK));
            fm.MenuItems.Add(new A6MenuItem("Cancel", Cancel));

            return fm;
        }
    }
}
