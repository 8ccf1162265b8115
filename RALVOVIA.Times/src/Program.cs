/*
 * Starts the application by running the message loop on a new NewspaperForm.
 */
using System;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new NewspaperForm());
		}
	}
}
