// Stand-in for Microsoft.WindowsCE.Forms.MobileDevice (.NET Compact Framework): the device's power
// events. A desktop never hibernates for lack of memory, so Hibernate is never raised.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public static class MobileDevice
    {
        /// <summary>Raised on a device when the system asks applications to free memory.</summary>
        public static event EventHandler Hibernate;
    }
}
