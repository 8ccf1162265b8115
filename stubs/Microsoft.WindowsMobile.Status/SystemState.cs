// Stand-in for Microsoft.WindowsMobile.Status (Windows Mobile only): this machine has no phone and
// no ActiveSync, so no call is ever under way, no sync either, and Changed never fires.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        ActiveSyncSyncing,
        PhoneCallCalling,
        PhoneIncomingCall,
        PhoneCallTalking,
    }

    public class ChangeEventArgs : EventArgs
    {
        private readonly object mNewValue;

        public ChangeEventArgs(object newValue)
        {
            mNewValue = newValue;
        }

        public object NewValue
        {
            get { return mNewValue; }
        }
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class SystemState
    {
        public SystemState(SystemProperty property)
        {
        }

        public event ChangeEventHandler Changed;

        public static bool PhoneCallTalking
        {
            get { return false; }
        }
    }
}
