/*
 * Contract for pages exposing a fixed integer step index.
 */
using RALVOVIA.Times.Engine;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RALVOVIA.Times
{
	public interface IStep
	{
		int StepIndex { get;}
	}
}
