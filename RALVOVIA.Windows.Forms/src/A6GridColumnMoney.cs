/*
 * A grid column that reads a double through a getter delegate, shows it as "0.00", right aligned,
 * and is editable only when a setter is given. Editing runs through the text-box column's hooks:
 * the text is filled from the getter, parsed back on save, stepped by 1 or 0.01 with the arrow
 * keys, and typed characters are filtered.
 */
using System;
using System.Globalization;
using System.Drawing;
namespace RALVOVIA.Windows.Forms {
    /// <summary>Defines a grid column that displays and edits data as money.</summary>
    public class A6GridColumnMoney : A6GridColumnTextBox {
        // Delegates

        public delegate double GetValueDelegate(object item);
        public delegate void SetValueDelegate(object item, double val);
        private delegate double ArithmeticActionDelegate(double val);


        GetValueDelegate getDel;
        SetValueDelegate setDel;

        public A6GridColumnMoney(string title, float width, GetValueDelegate getDelegate, SetValueDelegate setDelegate) :
            base(title, width, StringAlignment.Far, setDelegate != null) {
            getDel = getDelegate;
            setDel = setDelegate;
        }

        public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor) {
            base.PaintCell(grid, lineObject, g, r, selected, textColor);

            Utils.DrawString(g, getDel(lineObject).ToString("0.00"), grid.Font, textColor, r, Alignment, false);


        }

        protected override string GetTextForTextBox() {
            return getDel(EditedObject).ToString("0.00");
        }
        protected override void SaveTextFromTextBox(string text) {
            // double.Parse uses the current culture and throws on text it cannot read.
            if (setDel != null) setDel(EditedObject, double.Parse(text));
        }
        protected override void ReactToKeyUp(A6TextBox textBox) {
            DoArithmeticAction(textBox, delegate(double val) { return Math.Min(val + 1, double.MaxValue); });
        }
        protected override void ReactToKeyDown(A6TextBox textBox) {
            DoArithmeticAction(textBox, delegate(double val) { return Math.Max(double.MinValue, val - 1); });
        }
        protected override void ReactToKeyLeft(A6TextBox textBox) {
            // The step is the float 0.01f, slightly off 0.01 as a double; the "0.00" format rounds
            // this away, e.g. 1.00 becomes "0.99".
            DoArithmeticAction(textBox, delegate(double val) { return Math.Max(double.MinValue, val - 0.01f); });
        }
        protected override void ReactToKeyRight(A6TextBox textBox) {
            DoArithmeticAction(textBox, delegate(double val) { return Math.Min(val + 0.01f, double.MaxValue); });
        }

        protected override bool AcceptsCharacter(char c, A6TextBox textBox) {
            // Only digits, '-' and characters of the culture's currency decimal separator pass.
            // Group separators are rejected.
            return Char.IsDigit(c) || c == '-' || NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator.IndexOf(c) != -1;
        }

        private void DoArithmeticAction(A6TextBox textBox, ArithmeticActionDelegate del) {
            // Empty text or a lone "-" is no number: the key leaves it as typed.
            double val;
            if (!double.TryParse(textBox.Text, out val)) return;
            // The whole text is rewritten with two decimals, e.g. "12.5" plus Up gives "13.50".
            textBox.Text = del(val).ToString("0.00");
        }

    }
}
