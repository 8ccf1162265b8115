using System.IO;


namespace RALVOVIA.Databases
{
   /// <summary>
   /// Base class of all records in a database.  Derive from this class to define your own
   /// record types, overriding those methods you deem necessary.  Every record has a unique
   /// id in the databases, and may be accessed via the get/release methods on the database.
   /// 
   /// A record can be stored in the database by calling Create().  You may call Update() to
   /// modify the stored version, Delete() to remove it from the database, or ReRead() to reread
   /// this version from the database.
   /// </summary>
   public abstract class Record
   {
      #region Construction and Readying

      /// <summary>
      /// Constructor, typically just sitting idle and waiting to be populated with data.
      /// </summary>
      public Record()
      {
         mId = -1;
      }

      #endregion Construction and Readying

      #region Fields

      private Database mDatabase;
      private int mId;

      #endregion Fields

      #region Public Interface

      public Database Database
      {
         get { return mDatabase; }
         internal set { mDatabase = value; }
      }

      public int Id
      {
         get { return mId; }
         internal set { mId = value; }
      }

      /// <summary>
      /// Ids of stored records differ from -1; -1 means the record was never created or loaded.
      /// </summary>
      public bool IsNew
      {
         get { return mId == -1; }
      }

      /// <summary>
      /// The database must be set before delegating, because Update, Delete and ReRead go through
      /// it.
      /// </summary>
      public virtual void Create(Database database)
      {
         mDatabase = database;
         mDatabase.Create(this);
      }

      public virtual void Update()
      {
         mDatabase.Update(this);
      }

      public virtual void ReRead()
      {
         // A record with no stored copy has nothing to reread.
         if (!IsNew)
            mDatabase.Read(this);
      }

      public virtual void Delete()
      {
         mDatabase.Delete(this);
      }

      #endregion Public Interface

      #region Required Subclass Members

      /// <summary>
      /// Stored with each record in the file, so changing a value makes existing records read back
      /// with a different signature.
      /// </summary>
      protected internal abstract short Signature
      {
         get;
      }

      /// <summary>
      /// Must read exactly the fields Write produced, in the same order.
      /// </summary>
      protected internal abstract void Read(BinaryReader r);
      protected internal abstract void Write(BinaryWriter w);

      #endregion Required Subclass Members

      #region Optional Subclass Members

      protected internal virtual int IndexQty
      {
         get { return 0; }
      }

      #endregion Optional Subclass Members
   }
}
