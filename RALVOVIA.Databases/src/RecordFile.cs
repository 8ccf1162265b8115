/*
 * Keeps the database as an append-only log of actions in one exclusively opened file: a start
 * action (signature, version, base record id), then record actions (action byte, id, signature,
 * length, data) and delete actions (action byte, id), each ended by a 0xff byte. Opening an
 * existing file replays every action through the two delegates, tracks the highest record id, and
 * cuts the file off at the first action that fails to parse. Every write goes through SafeWrite,
 * which appends at the end and truncates back if the write fails. A fragmentation counter adds up
 * the bytes reported through Delete and AddRecordFragmentation.
 */
using System;
using System.IO;


namespace RALVOVIA.Databases
{
   class RecordFile : IDisposable
   {
      #region Constants
      /// <summary>
      /// ReadStartAction rejects any file whose first four bytes do not match this value.
      /// </summary>
      private const int SIGNATURE = unchecked((int)0x1234ABCD);

      /// <summary>
      /// Full size of a delete action: 1 action byte + 4-byte id + 1 end marker.
      /// </summary>
      private const int DELETE_FRAGMENTATION_SIZE = 6;
      /// <summary>
      /// Record action overhead: 1 action byte + 4 id + 2 signature + 4 length + 1 end marker;
      /// AddRecordFragmentation adds the data length on top.
      /// </summary>
      private const int RECORD_FRAGMENTATION_SIZE = 12;

      #endregion Constants

      #region Members

      private FileStream mFile;
      /// <summary>
      /// The reader and writer share mFile, so every read or write moves the one position they both
      /// use.
      /// </summary>
      private BinaryReader mFileReader;
      private BinaryWriter mFileWriter;
      /// <summary>
      /// Starts at the base id from the start action and rises to any larger id met while replaying
      /// record actions.
      /// </summary>
      private volatile int mHighestRecordId;
      private volatile int mFragmentation;
      private string mFilePath;

      #endregion Members

      #region Construction and Action Processing

      /// <summary>
      /// On any failure the stream is closed before rethrowing, so the exclusive FileShare.None
      /// handle is released; errors that are not DatabaseExceptions are wrapped in one.
      /// </summary>
      internal RecordFile(string filepath, int version, RecordActionDelegate recordDeleg,
                                                              DeleteActionDelegate deleteDeleg)
         : this(filepath)
      {
         try
         {
            ReadFile(version, recordDeleg, deleteDeleg);
         }
         catch (DatabaseException e)
         {
            Dispose();
            throw e;
         }
         catch (Exception e)
         {
            Dispose();
            throw new DatabaseException(e);
         }
      }
      
      /// <summary>
      /// Starts a new file with a start action. OpenOrCreate does not truncate, so an existing file
      /// is emptied before the start action is written.
      /// </summary>
      internal RecordFile(string filepath, int version, int baseRecId)
         : this(filepath)
      {
         mFile.SetLength(0);
         WriteStartAction(version, baseRecId);
      }

      private RecordFile(string filepath)
      {
         mFilePath = filepath;
         // FileShare.None makes any other open of the same path fail while this instance holds it.
         mFile = File.Open(filepath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
         mFileReader = new BinaryReader(mFile);
         mFileWriter = new BinaryWriter(mFile);
      }

      /// <summary>
      /// A corrupted action truncates the file at that action's start; the position is then no
      /// longer below the length, so the loop stops and all later bytes are dropped.
      /// </summary>
      private void ReadFile(int version, RecordActionDelegate recordActionDeleg, DeleteActionDelegate deleteActionDeleg)
      {
         //Check to open a database of the correct version.
         ReadStartAction(version);

         //Now read the rest of the actions.
         while (mFile.Position < mFile.Length)
         {
            long recStart = mFile.Position;
            try
            {
               // Any byte other than 1 or 2 is treated as corruption, which triggers the
               // truncation below.
               Action action = (Action)mFileReader.ReadByte();
               switch (action)
               {
                  case Action.Record:
                     ReadRecordAction(recordActionDeleg);
                     break;

                  case Action.Delete:
                     ReadDeleteAction(deleteActionDeleg);
                     break;

                  default:
                     throw new DatabaseCorruptedException();
               }
            }
            catch (DatabaseCorruptedException)
            {
               //Clear the rest of the file based on where we were before.
               mFile.SetLength(recStart);
            }
         }
      }
      
      /// <summary>
      /// With SafeWrite's end marker, the start action takes 13 bytes: 4 + 4 + 4 + 1.
      /// </summary>
      private void WriteStartAction(int version, int baseRecId)
      {
         SafeWrite(() =>
            {
               mFileWriter.Write(SIGNATURE);
               mFileWriter.Write(version);
               mFileWriter.Write(baseRecId);
            }
            );
      }

      private void ReadStartAction(int version)
      {
         // A short or mismatched header is not caught by ReadFile's loop, so it aborts the whole
         // open rather than truncating the file.
         SafeRead(() =>
            {
               int sig = mFileReader.ReadInt32();
               if (sig != SIGNATURE)
                  throw new DatabaseSignatureException();
               int ver = mFileReader.ReadInt32();
               if (ver != version)
                  throw new DatabaseVersionException();

               //Read current recordId.
               mHighestRecordId = mFileReader.ReadInt32();
            }
            );
      }

      private void ReadRecordAction(RecordActionDelegate deleg)
      {
         short signature = -1;
         int recordId = -1;
         int dataOffset = -1;
         int dataLen = -1;
         SafeRead(() =>
         {
            recordId = mFileReader.ReadInt32();
            if (recordId > mHighestRecordId)
               mHighestRecordId = recordId;
            signature = mFileReader.ReadInt16();
            dataLen = mFileReader.ReadInt32();
            dataOffset = (int)mFile.Position;
            // Seeking past the end does not throw; the missing end marker then fails in SafeRead,
            // so a record with a too-large length is truncated away.
            mFile.Seek(dataOffset + dataLen, SeekOrigin.Begin);
         }
         );

         //Make our callback so the database can add this record to its list.  Note that position will
         //be changed, so remember it.
         long nextStart = mFile.Position;
         // The callback may read from this file and move the position, which is why the next
         // action's start is saved first.
         deleg(this, recordId, signature, dataOffset, dataLen);
         
         //Set our position to the beginning of the next action.
         mFile.Position = nextStart;
      }

      private void ReadDeleteAction(DeleteActionDelegate deleg)
      {
         int recordId = -1;
         SafeRead(() =>
         {
            recordId = mFileReader.ReadInt32();
         }
         );

         //Make our callback so the database can add this record to its list.
         deleg(this, recordId);
      }
      
      #endregion Construction and Action Processing

      #region Public Interface

      /// <summary>
      /// The offset and length are meant to be the values handed to the record delegate or returned
      /// by Write.
      /// </summary>
      internal void Read(int fileOffset, int length, byte[] buffer)
      {
         try
         {
            mFile.Position = fileOffset;
            mFile.Read(buffer, 0, length);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// The value returned is the file offset of the record data, e.g. 24 after a 13-byte start
      /// action, since the 11 bytes before the data end there.
      /// </summary>
      internal int Write(int recordId, short signature, MemoryStream buffer)
      {
         int dataOffset = -1;
         SafeWrite(() =>
            {
               mFileWriter.Write((byte)Action.Record);
               mFileWriter.Write(recordId);
               mFileWriter.Write(signature);
               mFileWriter.Write((int)buffer.Length);
               dataOffset = (int)mFile.Length;
               // Only the first Length bytes are written, because the MemoryStream's underlying
               // array can be longer than its contents.
               mFileWriter.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
            }
            );
         return dataOffset;
      }

      internal void Delete(int recordNo)
      {
         SafeWrite(() =>
            {
               mFileWriter.Write((byte)Action.Delete);
               mFileWriter.Write(recordNo);
            }
            );
         mFragmentation += DELETE_FRAGMENTATION_SIZE;
      }

      internal void Flush()
      {
         mFile.Flush();
      }

      /// <summary>
      /// Closes the stream and removes the file from disk; mFile is left null, so a later Dispose
      /// closes nothing.
      /// </summary>
      internal void Delete()
      {
         mFile.Close();
         mFile = null;

         File.Delete(mFilePath);
      }

      #endregion Public Interface

      #region Private Interface

      private enum Action
      {
         Record = 0x1,
         Delete = 0x2
      }

      private delegate void SafeWriteDelegate();
      private delegate void SafeReadDelegate();

      internal delegate void RecordActionDelegate(RecordFile file, int recordId, short signature,
                                                                          int dataOffset, int dataLen);
      internal delegate void DeleteActionDelegate(RecordFile file, int recordId);

      internal int HighestRecordId
      {
         get { return mHighestRecordId; }
      }

      internal int Fragmentation
      {
         get { return mFragmentation; }
      }

      internal int Length
      {
         get { return (int)mFile.Length; }
      }

      internal void AddRecordFragmentation(int recordLength)
      {
         mFragmentation += RECORD_FRAGMENTATION_SIZE + recordLength;
      }

      #endregion Private Interface

      #region Read/Write Support

      /// <summary>
      /// Runs the field reads, then requires the 0xff end marker; reading past the end raises an
      /// IOException, which becomes DatabaseCorruptedException just like a wrong marker.
      /// </summary>
      private void SafeRead(SafeWriteDelegate deleg)
      {
         try
         {
            deleg();
            byte end = mFileReader.ReadByte();
            if (end != 0xff)
               throw new DatabaseCorruptedException();
         }
         catch (IOException e)
         {
            throw new DatabaseCorruptedException(e);
         }
      }

      private void SafeWrite(SafeWriteDelegate deleg)
      {
         // Seeking to the end first makes every action append, wherever earlier reads left the
         // position.
         long previousEnd = mFile.Seek(0, SeekOrigin.End);
         try
         {
            deleg();
            mFileWriter.Write((byte)0xff);
         }
         catch (Exception e)
         {
            // Cutting back to the old end removes a partly written action, so the next replay does
            // not see it.
            mFile.SetLength(previousEnd);
            throw new DatabaseException(e);
         }
      }

      #endregion Read/Write Support

      #region IDisposable

      public void Dispose()
      {
         // The null check lets repeated calls clear the fields again without closing anything
         // twice.
         if (mFile != null)
            mFile.Close();

         mFile = null;
         mFileReader = null;
         mFileWriter = null;
      }

      #endregion IDisposable
   }
}
