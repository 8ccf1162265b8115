/*
 * Declares the native vertex and rectangle structures and the GradientFill entry point, so managed
 * code can have GDI fill a rectangle with a colour gradient. Sequential layout keeps the fields in
 * the order the native call reads them.
 */
using System;
using System.Runtime.InteropServices;

namespace RALVOVIA.Times.Books
{
  class GDI
  {
    // PInvoke code goes in here

    [StructLayout(LayoutKind.Sequential)]
    public struct TRIVERTEX
    {
        public int x;
        public int y;
        public ushort Red;
        public ushort Green;
        public ushort Blue;
        public ushort Alpha;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct GRADIENT_RECT
    {
        /// <summary>
        /// Both fields are indexes into the vertex array passed with this mesh, not pixel
        /// coordinates.
        /// </summary>
        public int UpperLeft;
        public int LowerRight;
    }

    [DllImport("coredll.dll", SetLastError = true)]
    public static extern bool GradientFill(IntPtr hdc,
      TRIVERTEX[] pVertex, int dwNumVertex,
      GRADIENT_RECT[] pMesh, int dwNumMesh,
      GradientFillMode dwMode);

  }
}
