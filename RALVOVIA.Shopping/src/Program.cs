using System;
using System.Windows.Forms;

namespace RALVOVIA.Shopping
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			MainForm form = new MainForm();
			// MainForm closes itself in its constructor when activation or the database check fails.
			if (!form.IsDisposed) Application.Run(form);
		}
	}
}
