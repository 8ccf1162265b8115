/*
 * Holds one persistent integer, the last update id, as a database record. Read and Write use the
 * same four-byte layout, and a new record starts at -1 until a value is set.
 */
using RALVOVIA.Databases;
using System.IO;

namespace RALVOVIA.Times.Engine
{
    public class Parameters : Record
    {
        #region Propriétés
        private int mLastUpdateId = -1;
        public int LastUpdateId
        {
            get { return mLastUpdateId; }
            set { mLastUpdateId = value; }
        }
        #endregion

        #region Code Spécifique
        protected override short Signature
        {
            get { return 10; }
        }
        protected override void Read(BinaryReader r)
        {
            mLastUpdateId = r.ReadInt32();
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(mLastUpdateId);
        }
        #endregion
    }
}
