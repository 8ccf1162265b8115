using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Reflection;

namespace RALVOVIA.Books
{
	/// <summary>
	/// Summary description for Util.
	/// </summary>
	public static class Utils
	{	
		public static Bitmap GetImage(string resName)
		{
			Assembly	asm = Assembly.GetExecutingAssembly();

			return new Bitmap(asm.GetManifestResourceStream("RALVOVIA.Books." + resName));
		}

		/// <summary>
		/// Recognize a "Context menu" gesture starting at the specified position.
		/// </summary>
		public static bool RecognizeGesture(IntPtr hwnd, int x, int y)
		{
			// cbSize must hold the marshaled struct size for the native call to accept it.
			SHRGINFO	info;

			info = new SHRGINFO();
			info.cbSize = Marshal.SizeOf(info);
			info.ptDown = new System.Drawing.Point(x, y);
			// SHRG_RETURNCMD makes the call return the recognized gesture code instead of sending
			// it as a message.
			info.dwFlags = SHRG_RETURNCMD;
			info.hwndClient = hwnd;
		
			int iret = SHRecognizeGesture(ref info);

			// Only the context-menu gesture code counts as recognized; any other return value
			// gives false.
			return (iret == GN_CONTEXTMENU);
		} 
			
		/// <summary>
		/// API SHRecognizeGesture
		/// </summary>
		[DllImport("aygshell.dll", EntryPoint = "SHRecognizeGesture")]
		static extern int SHRecognizeGesture(ref SHRGINFO info);

		/// <summary>
		/// Constant = 1
		/// </summary>
		private const int	SHRG_RETURNCMD = 1;


		/// <summary>
		/// Constant = 1000
		/// </summary>
		private const int	GN_CONTEXTMENU = 1000;
		
		/// <summary>
		/// SHRG_INFO structure
		/// </summary>
		private struct SHRGINFO
		{
			/// <summary>
			/// Field order and types mirror the native structure layout; reordering breaks
			/// marshaling.
			/// </summary>
			public int cbSize;
			public IntPtr hwndClient;
			public Point ptDown;
			public int dwFlags;
		}
	}
}
