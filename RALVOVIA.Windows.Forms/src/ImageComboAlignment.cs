/*
 * A two-value choice between left and right alignment for image combos.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;

namespace RALVOVIA.Windows.Forms
{
	public enum ImageComboAlignment { Left, Right }

}
