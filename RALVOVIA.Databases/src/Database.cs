/*
 * Stores typed records in a folder of numbered "*.db" files, keeping an in-memory map from record
 * id to the file, offset, length, type signature and first index bytes of that record's latest
 * copy. Creates and updates always append a new copy to the newest file, which is mLastFile, and
 * start a new numbered file once that one passes the size threshold. Superseded or deleted copies
 * are counted as fragmentation on the file that holds them. A background janitor checks one file
 * every five seconds and rewrites any file whose fragmentation ratio exceeds the threshold by
 * copying its live records into the newest file and deleting it. Every member that touches the
 * shared map, file list or scratch buffer does so under mLocker, and RecordList<T> holds only ids
 * and fetches each record through GetRecord on access.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

namespace RALVOVIA.Databases
{
    public class Database : IDisposable
    {
        public delegate void DatabaseProblemDelegate();
        /// <summary>
        /// Raised by the janitor thread when a compaction pass throws; the janitor stops after
        /// raising it.
        /// </summary>
        public event DatabaseProblemDelegate DatabaseProblem
        {
            // Synchronized on an instance accessor locks the Database object itself, not mLocker,
            // so subscribing never waits on database work.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mDatabaseProblem += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mDatabaseProblem -= value; }
        }
        private DatabaseProblemDelegate mDatabaseProblem;

        /// <summary>
        /// Kept in ascending file-number order: sorted by name at load, and new files are appended
        /// at the end.
        /// </summary>
        private List<RecordFile> mFiles;
        /// <summary>
        /// The authority on which records exist: id to the location of that record's most recent
        /// stored copy.
        /// </summary>
        private Dictionary<int, RecordInfo> mRecords;

        /// <summary>
        /// The only file that receives new writes; compaction never copies records into the file it
        /// is emptying.
        /// </summary>
        private RecordFile mLastFile;
        private Thread mJanitorThread;

        private int mVersion;
        private int mFileSizeThreshold;
        /// <summary>
        /// New ids are produced with ++, so an empty database hands out 1 first.
        /// </summary>
        private int mHighestRecordId;
        /// <summary>
        /// Names are zero-padded to eight digits, for example 7 becomes "00000007.db", so an
        /// alphabetical sort of names matches numeric order.
        /// </summary>
        private int mHighestFileNo;
        
        private string mFolderPath;
        /// <summary>
        /// With 0.33, a file is compacted once more than a third of its length is dead data.
        /// </summary>
        private float mFragmentationThreshold = 0.33f;
        private object mLocker = new object();

        /// <summary>
        /// Single scratch buffer shared by reads, writes and compaction; it is only used while
        /// mLocker is held.
        /// </summary>
        private MemoryStream mBuffer;
        private BinaryWriter mBufferWriter;
        private BinaryReader mBufferReader;

        /// <summary>
        /// The threshold is given in kilobytes, so 512 becomes 524288 bytes.
        /// </summary>
        public Database(string folderPath, int version, int mFileThresholdInKbytes)
        {
            mVersion = version;
            mFileSizeThreshold = mFileThresholdInKbytes * 1024;

            mBuffer = new MemoryStream(1024);
            mBufferReader = new BinaryReader(mBuffer);
            mBufferWriter = new BinaryWriter(mBuffer);

            // The trailing separator lets file names be appended directly and makes
            // Path.GetDirectoryName return the folder itself.
            if (!folderPath.EndsWith("\\"))
                folderPath += "\\";

            // open/create folder
            CreateParentDirectories(folderPath);

            mFolderPath = folderPath;

            // get data files
            string[] paths = Directory.GetFiles(folderPath, "*.db");
            // Sorting puts files in number order, so the last file loaded, and therefore
            // mLastFile, is the highest-numbered one.
            Array.Sort(paths);

            mFiles = new List<RecordFile>(paths.Length);
            mRecords = new Dictionary<int, RecordInfo>();

            try
            {
                // load all data files
                foreach (string path in paths)
                {
                    // The two handlers passed here update mRecords whenever the loading file
                    // reports a stored or deleted record.
                    var file = new RecordFile(path, version,
                                new RecordFile.RecordActionDelegate(HandleRecordAction),
                                new RecordFile.DeleteActionDelegate(HandleDeleteAction));
                    mLastFile = file;
                    mFiles.Add(file);

                    // A name that is not an integer makes int.Parse throw, which lands in the
                    // catch below.
                    int fileNo = int.Parse(Path.GetFileNameWithoutExtension(path));
                    if (fileNo > mHighestFileNo) mHighestFileNo = fileNo;

                    if (file.HighestRecordId > mHighestRecordId)
                        mHighestRecordId = file.HighestRecordId;
                }

                // if no data files, create the first one
                if (mFiles.Count == 0)
                {
                    mHighestFileNo = 0;
                    CreateNewRecordFile();
                }
            }
            catch (Exception ex)
            {
                // Closes the files opened so far before the exception leaves the constructor; the
                // janitor has not started yet.
                Dispose();
                throw ex;
            }

            // Background thread that compacts fragmented record files
            mJanitorThread = new Thread(JanitorThread);
            mJanitorThread.Priority = ThreadPriority.BelowNormal;
            mJanitorThread.IsBackground = true;
            mJanitorThread.Start();
        }

        /// <summary>
        /// If the id is already mapped, the file that holds the earlier copy is charged dataLen of
        /// fragmentation, and the map then points at the reported copy. Because files load in
        /// ascending order, a later file's copy replaces an earlier one.
        /// </summary>
        private void HandleRecordAction(RecordFile file, int recordId, short signature, int dataOffset, int dataLen)
        {
            try
            {
                // Add fragmentation to old file (if any)
                if (mRecords.ContainsKey(recordId))
                    mRecords[recordId].File.AddRecordFragmentation(dataLen);

                mRecords[recordId] = new RecordInfo(file, signature, dataOffset, dataLen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Ids that are not mapped are ignored. Otherwise the reporting file is charged the mapped
        /// length and the id is dropped from the map.
        /// </summary>
        private void HandleDeleteAction(RecordFile file, int recordId)
        {
            try
            {
                RecordInfo recInfo;
                if (!mRecords.TryGetValue(recordId, out recInfo))
                    return; // record not found in database

                // the deleted record's data becomes fragmentation
                file.AddRecordFragmentation(recInfo.DataLength);

                mRecords.Remove(recordId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stops the janitor and closes every file; mFiles is set to null afterwards.
        /// </summary>
        public void Dispose()
        {
            lock (mLocker)
            {
                if (mJanitorThread != null)
                {
                    mJanitorThread.Abort();
                    mJanitorThread = null;
                }
                foreach (var file in mFiles)
                    file.Dispose();
                mLastFile = null;
                mFiles = null;
            }
        }

        /// <summary>
        /// True only when the folder exists and holds at least one "*.db" file.
        /// </summary>
        public static bool Exists(string folderPath)
        {
            if (!Directory.Exists(folderPath)) return false;
            if (Directory.GetFiles(folderPath, "*.db").Length == 0) return false;
            return true;
        }

        /// <summary>
        /// Any exception from Read, including the KeyNotFoundException raised for an unknown id,
        /// yields null, because T is constrained to the Record class.
        /// </summary>
        public T GetRecord<T>(int id) where T : Record, new()
        {
            lock (mLocker)
            {
                var record = new T();
                record.Id = id;
                record.Database = this;
                try
                {
                    Read(record);
                    return record;
                }
                catch
                {
                    return default(T);
                }
            }
        }

        public void Compress()
        {
            lock (mLocker)
            {
                // Walks backwards because compaction may remove the current file, which shifts
                // only files already visited, and may append a new one, which is then not visited.
                for (int i = mFiles.Count-1; i >= 0; i--)
                    CompressRecordFileIfNeeded(mFiles[i]);
            }
        }

        /// <summary>
        /// The id must exist, or the dictionary indexer throws KeyNotFoundException. The length of
        /// the deleted copy becomes fragmentation on its file.
        /// </summary>
        public void FastDelete(int recordId)
        {
            lock (mLocker)
            {
                var recInfo = mRecords[recordId];
                recInfo.File.Delete(recordId);
                recInfo.File.AddRecordFragmentation(recInfo.DataLength);
                mRecords.Remove(recordId);
            }
        }

        public int Version
        {
            get { lock (mLocker) return mVersion; }
        }

        public int RecordQty
        {
            get { lock (mLocker) return mRecords.Count; }
        }

        public float FragmentationThreshold
        {
            get { lock (mLocker) return mFragmentationThreshold; }
            set { lock (mLocker) mFragmentationThreshold = value; }
        }

        /// <summary>
        /// Each file is flushed first so that its Length includes pending writes; the total is
        /// summed as an int.
        /// </summary>
        public int Size
        {
            get
            {
                lock (mLocker)
                {
                    int size = 0;
                    foreach (var file in mFiles)
                    {
                        file.Flush();
                        size += file.Length;
                    }
                    return size;
                }
            }
        }

        /// <summary>
        /// Answered from the cached index bytes in RecordInfo, without reading the file.
        /// </summary>
        public long GetIndexFieldValue(int recordId, int indexId)
        {
            lock (mLocker)
                return mRecords[recordId].IndexValue(indexId);
        }

        /// <summary>
        /// T is not used in the body. The nested lock on mLocker is allowed because Monitor locks
        /// are reentrant.
        /// </summary>
        public long RecordIndexField<T>(int recordId, int indexId) where T : Record
        {
            lock (mLocker)
                return GetIndexFieldValue(recordId, indexId);
        }

        public RecordList<T> Records<T>() where T : Record, new()
        {
            lock (mLocker)
            {
                // A throwaway T supplies the type signature used to select records.
                var signature = new T().Signature;
                // The list holds the ids that matched at this moment; later creates are not added
                // to it.
                var ids = GetIds(signature);
                return new RecordList<T>(this, ids);
            }
        }

        public RecordList<T> Records<T>(int indexNumber, long indexValue) where T : Record, new()
        {
            lock (mLocker)
            {
                var signature = new T().Signature;
                // Keeps records of type T whose index field indexNumber equals indexValue.
                var ids = GetIdsUsingIndex(signature, indexNumber, indexValue);
                return new RecordList<T>(this, ids);
            }
        }

        public RecordList<T> Records<T>(int indexNumber, List<int> recordIds) where T : Record, new()
        {
            lock (mLocker)
            {
                var signature = new T().Signature;
                // Keeps records whose index field, truncated to int, appears in recordIds.
                // Contains is a linear scan, so the cost grows as records times ids.
                var ids = GetIdsUsingIndex(signature, indexNumber, recordIds);
                return new RecordList<T>(this, ids);
            }
        }
        
        public bool RecordExists(int recordId)
        {
            lock (mLocker)
                return mRecords.ContainsKey(recordId);
        }

        /// <summary>
        /// SetLength grows the buffer's backing array to at least DataLength, so GetBuffer can be
        /// filled directly; Position is reset so deserialization starts at byte 0.
        /// </summary>
        internal void Read(Record record)
        {
            lock (mLocker)
            {
                RecordInfo recIndex = mRecords[record.Id];
                mBuffer.SetLength(recIndex.DataLength);

                recIndex.File.Read(recIndex.DataOffset, recIndex.DataLength, mBuffer.GetBuffer());
             
                mBuffer.Position = 0;
                record.Read(mBufferReader);
            }
        }

        internal void Sort<T>(RecordList<T> list, int indexNumber, ListSortDirection direction) where T : Record, new()
        {
            lock (mLocker)
            {
                var signature = new T().Signature;
                // Builds id to index value for every record of this type; an id of another type in
                // the list makes the comparer throw KeyNotFoundException.
                var indexValues = GetIndexValues(signature, indexNumber);

                if (direction == ListSortDirection.Ascending)
                {
                    list.InternalRecordIds.Sort(delegate(int x, int y)
                    {
                        // The difference is reduced to its sign. For values 5 and 9 the difference
                        // is -4, giving -1, so 5 sorts first; descending swaps the operands.
                        var diff = indexValues[x] - indexValues[y];
                        if (diff == 0) return 0;
                        else if (diff < 0) return -1;
                        else return 1;
                    });
                }
                else
                {
                    list.InternalRecordIds.Sort(delegate(int x, int y)
                    {
                        var diff = indexValues[y] - indexValues[x];
                        if (diff == 0) return 0;
                        else if (diff < 0) return -1;
                        else return 1;
                    });
                }
            }
        }

        /// <summary>
        /// The payload is serialized before the new id is assigned; the id is passed to
        /// RecordFile.Write separately. The returned offset and the buffer length form the
        /// RecordInfo.
        /// </summary>
        internal void Create(Record record)
        {
            lock (mLocker)
            {
                // A switch happens only once the last file is already over the threshold, so a
                // file can exceed it by one record. With a 1024-byte threshold, a file at 1000
                // bytes takes a 200-byte record and the next write starts a new file.
                SwitchToNewFileIfNeeded();

                mBuffer.SetLength(0);
                record.Write(mBufferWriter);

                record.Id = ++mHighestRecordId;
                int offset = mLastFile.Write(record.Id, record.Signature, mBuffer);

                mRecords.Add(record.Id, new RecordInfo(mLastFile, record.Signature, offset, (int)mBuffer.Length));
            }
        }

        /// <summary>
        /// The new copy always goes to mLastFile, even if the old copy lives elsewhere. The old
        /// copy's length is then charged as fragmentation to its own file.
        /// </summary>
        internal void Update(Record record)
        {
            lock (mLocker)
            {
                SwitchToNewFileIfNeeded();

                var recInfo = mRecords[record.Id];
                mBuffer.SetLength(0);
                record.Write(mBufferWriter);
                int offset = mLastFile.Write(record.Id, record.Signature, mBuffer);

                recInfo.File.AddRecordFragmentation(recInfo.DataLength);
                mRecords[record.Id] = new RecordInfo(mLastFile, record.Signature, offset, (int)mBuffer.Length);
            }
        }

        /// <summary>
        /// Sets Id to -1 so the object no longer refers to a stored record.
        /// </summary>
        internal void Delete(Record record)
        {
            lock (mLocker)
            {
                var recInfo = mRecords[record.Id];
                recInfo.File.Delete(record.Id);
                recInfo.File.AddRecordFragmentation(recInfo.DataLength);
                mRecords.Remove(record.Id);
                record.Id = -1;
            }
        }

        private void SwitchToNewFileIfNeeded()
        {
            if (mLastFile.Length <= mFileSizeThreshold)
                return;
            
            CreateNewRecordFile();
        }

        /// <summary>
        /// The new file gets the next number and is given the current highest record id.
        /// </summary>
        private void CreateNewRecordFile()
        {
            var fileName = string.Format("{0:00000000}.db", ++mHighestFileNo);
            var file = new RecordFile(mFolderPath + fileName, mVersion, mHighestRecordId);
            mLastFile = file;
            mFiles.Add(file);
        }

        private void CompressRecordFileIfNeeded(RecordFile file)
        {
            file.Flush();

            // For example, 400 bytes of fragmentation in a 1000-byte file gives 0.4, which is
            // above 0.33 and triggers compaction; 330 bytes gives 0.33, which does not.
            float currentFragmentation = (float)file.Fragmentation / (float)file.Length;
            if (currentFragmentation <= mFragmentationThreshold)
                return;

            // Create a new file in case one is needed, and if this file is active (last),
            // if the file was not active, it will be empty when we delete it.
            // We need to create a new file before reading the records, since we'll need
            // to load a big chunk of data in memory with this action.
            if (file == mLastFile)
                CreateNewRecordFile();

            // Capacity is an estimate of the average number of records per file.
            var ids = new List<int>(mRecords.Count / mFiles.Count);
            foreach (var pair in mRecords)
                if (pair.Value.File == file)
                    ids.Add(pair.Key);

            // Each live copy is moved byte for byte with its signature, and its map entry is
            // rebuilt at the new offset. The switch check inside the loop lets a large file spill
            // over into several new files.
            foreach (int id in ids)
            {
                var recInfo = mRecords[id];

                mBuffer.SetLength(recInfo.DataLength);

                file.Read(recInfo.DataOffset, recInfo.DataLength, mBuffer.GetBuffer());

                SwitchToNewFileIfNeeded();
                int offset = mLastFile.Write(id, recInfo.Signature, mBuffer);

                mRecords[id] = new RecordInfo(mLastFile, recInfo.Signature, offset, recInfo.DataLength);
            }
            // Flushes the copies before the source file is deleted.
            mLastFile.Flush();

            file.Delete();  // Delete the file
            file.Dispose(); // Close handle and delete fields
            mFiles.Remove(file); // Remove from database files
        }

        /// <summary>
        /// The index i persists across passes, so each pass checks the next file round-robin and
        /// wraps to 0 when files are removed. The continue inside the lock releases it before the
        /// next sleep. Any exception raises DatabaseProblem and ends the thread, so compaction then
        /// stops.
        /// </summary>
        private void JanitorThread()
        {
            int i = -1;
            while (true)
            {
                Thread.Sleep(5000); 

                try
                {
                    RecordFile file;

                    lock (mLocker)
                    {
                        // No files yet
                        if (mFiles.Count == 0)
                            continue;

                        // Cycle through all data files in database
                        if (++i >= mFiles.Count)
                            i = 0;
                        file = mFiles[i];

                        CompressRecordFileIfNeeded(file);
                    }
                }
                catch (Exception)
                {
                    if (mDatabaseProblem != null) mDatabaseProblem();
                    break;
                }
            }
        }

        private delegate bool RecordSearchDelegate(RecordInfo recInfo);

        private List<int> GetIds(int signature)
        {
            return SearchRecords(delegate(RecordInfo recInfo) {
                return recInfo.Signature == signature;
            });
        }

        private List<int> GetIdsUsingIndex(int signature, int indexNumber, long valueSearched)
        {
            return SearchRecords(delegate(RecordInfo recInfo) {
                return signature == recInfo.Signature &&
                    valueSearched == recInfo.IndexValue(indexNumber);
            });
        }

        private List<int> GetIdsUsingIndex(int signature, int indexNumber, List<int> recordIds)
        {
            return SearchRecords(delegate(RecordInfo recInfo) {
                return signature == recInfo.Signature &&
                    recordIds.Contains((int)recInfo.IndexValue(indexNumber));
            });
        }

        /// <summary>
        /// Dictionary enumerates Keys and Values in the same order, so stepping both enumerators
        /// together pairs each id with its own RecordInfo.
        /// </summary>
        private Dictionary<int, long> GetIndexValues(int signature, int indexNumber)
        {
            var ids = new Dictionary<int, long>();
            var idsEnum = mRecords.Keys.GetEnumerator();
            var recordsEnum = mRecords.Values.GetEnumerator();
            while (idsEnum.MoveNext())
            {
                recordsEnum.MoveNext();
                var recInfo = recordsEnum.Current;
                if (signature == recInfo.Signature)
                    ids.Add(idsEnum.Current, recInfo.IndexValue(indexNumber));
            }
            return ids;
        }

        /// <summary>
        /// Calls the predicate once per mapped record and collects matching ids in dictionary
        /// order; TrimExcess drops the capacity that was reserved for every record.
        /// </summary>
        private List<int> SearchRecords(RecordSearchDelegate deleg)
        {
            var ids = new List<int>(mRecords.Count);
            var idsEnum = mRecords.Keys.GetEnumerator();
            var recordsEnum = mRecords.Values.GetEnumerator();
            while (idsEnum.MoveNext())
            {
                recordsEnum.MoveNext();
                var recInfo = recordsEnum.Current;
                if (deleg(recInfo)) ids.Add(idsEnum.Current);
            }
            ids.TrimExcess();
            return ids;
        }

        /// <summary>
        /// Failures are swallowed; a missing folder then surfaces when Directory.GetFiles throws in
        /// the constructor.
        /// </summary>
        private void CreateParentDirectories(string filepath)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(filepath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            }
            catch { }
        }
    }

    /// <summary>
    /// An ordered list of record ids. Each element access loads a new object through GetRecord, so
    /// an id deleted since the list was built reads as null.
    /// </summary>
    public class RecordList<T> : System.Collections.IList, System.Collections.ICollection, IList<T> where T : Record, new()
    {
        private Database mDatabase;
        private List<int> mRecordIds;

        public RecordList(Database database)
        {
            mDatabase = database;
            mRecordIds = new List<int>();
        }

        /// <summary>
        /// Stores the given list object itself, so later changes made through either reference are
        /// seen by both.
        /// </summary>
        public RecordList(Database database, List<int> recordIds)
        {
            mDatabase = database;
            mRecordIds = recordIds;
        }

        /// <summary>
        /// Returns a new list, in the same order, of the ids whose index field equals indexValue;
        /// an id no longer in the database throws KeyNotFoundException.
        /// </summary>
        public RecordList<T> Restrict(int index, long indexValue)
        {
            var list = new RecordList<T>(mDatabase, null);
            list.mRecordIds = new List<int>(this.Count);
            foreach (var recId in mRecordIds)
                if (mDatabase.RecordIndexField<T>(recId, index) == indexValue)
                    list.mRecordIds.Add(recId);
            list.mRecordIds.TrimExcess();
            return list;
        }

        /// <summary>
        /// The ids remain in this list after their records are deleted.
        /// </summary>
        public void FastDelete()
        {
            foreach (var recId in this.mRecordIds)
                mDatabase.FastDelete(recId);
        }

        public void Sort(int index, ListSortDirection direction)
        {
            mDatabase.Sort<T>(this, index, direction);
        }

        /// <summary>
        /// Keeps this list's order. IndexOf is a linear scan, so the cost is the product of the two
        /// list sizes.
        /// </summary>
        public RecordList<T> Intersection(RecordList<T> otherList)
        {
            var ids = new List<int>(this.Count);
            foreach (var id in this.InternalRecordIds)
                if (otherList.InternalRecordIds.IndexOf(id) != -1)
                    ids.Add(id);
            ids.TrimExcess();
            return new RecordList<T>(mDatabase, ids);
        }

        /// <summary>
        /// This list's ids come first, followed by ids found only in otherList; duplicates already
        /// in this list are kept.
        /// </summary>
        public RecordList<T> Union(RecordList<T> otherList)
        {
            var ids = new List<int>(this.Count + otherList.Count);

            foreach (var id in this.InternalRecordIds)
                ids.Add(id);

            foreach (var id in otherList.InternalRecordIds)
                if (!ids.Contains(id))
                    ids.Add(id);

            ids.TrimExcess();
            return new RecordList<T>(mDatabase, ids);
        }

        /// <summary>
        /// Returns the live list rather than a copy; Database.Sort reorders it in place.
        /// </summary>
        public List<int> InternalRecordIds
        {
            get { return mRecordIds; }
        }

        #region IList<T> Members

        /// <summary>
        /// Records are loaded one at a time as the caller advances.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            var record = new T();
            foreach (var recId in this.mRecordIds)
                yield return mDatabase.GetRecord<T>(recId);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Matches by Id only, so any object carrying the same Id is found.
        /// </summary>
        public int IndexOf(T item)
        {
            return mRecordIds.IndexOf(item.Id);
        }

        public void Insert(int index, T item)
        {
            mRecordIds.Insert(index, item.Id);
        }

        public void RemoveAt(int index)
        {
            mRecordIds.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return mDatabase.GetRecord<T>(mRecordIds[index]); }
            // Only the Id of the assigned object is stored.
            set { mRecordIds[index] = value.Id; }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            mRecordIds.Add(item.Id);
        }

        public void Clear()
        {
            mRecordIds.Clear();
        }

        public bool Contains(T item)
        {
            return mRecordIds.Contains(item.Id);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var recId in mRecordIds)
                array[arrayIndex++] = mDatabase.GetRecord<T>(recId);
        }

        public int Count
        {
            get { return mRecordIds.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            return mRecordIds.Remove(item.Id);
        }

        #endregion

        #region IList Members

        int System.Collections.IList.Add(object value)
        {
            Add((T)value);
            // The item is appended, so its index is Count - 1.
            return this.Count - 1;
        }

        void System.Collections.IList.Clear() { }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains((T)value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return IndexOf((T)value);
        }

        void System.Collections.IList.Insert(int index, object value) { }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        void System.Collections.IList.Remove(object value) { }

        void System.Collections.IList.RemoveAt(int index) { }

        object System.Collections.IList.this[int index]
        {
            get { return mDatabase.GetRecord<T>(mRecordIds[index]); }
            set { mRecordIds[index] = ((T)value).Id; }
        }

        #endregion

        #region ICollection Members

        void System.Collections.ICollection.CopyTo(Array array, int index) { }

        int System.Collections.ICollection.Count
        {
            get { return this.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// A value type, so the map entry is replaced as a whole rather than changed in place.
    /// Construction reads the record's leading bytes from the file.
    /// </summary>
    internal struct RecordInfo
    {
        // Buffer used for speeding up searches. 32 bytes means 4 index fields
        // since each index is a long (8 bytes)
        private const int MAX_INDEX_BUF_SIZE = 32;

        private RecordFile mFile;
        private short mSignature;
        private int mDataOffset;
        private int mDataLength;
        private byte[] mIndexBuf;

        internal RecordInfo(RecordFile file, short signature, int dataOffset, int dataLen)
        {
            mFile = file;
            mSignature = signature;
            mDataOffset = dataOffset;
            mDataLength = dataLen;
            // Records shorter than 32 bytes get a shorter cache. For a 20-byte record, indexes 0
            // and 1 can be read, but index 2 needs bytes 16 to 23 and throws
            // IndexOutOfRangeException.
            int indexDataLen = Math.Min(MAX_INDEX_BUF_SIZE, dataLen);
            mIndexBuf = new byte[indexDataLen];
            file.Read(dataOffset, indexDataLen, mIndexBuf);
        }

        internal short Signature { get { return mSignature; } }
        internal RecordFile File { get { return mFile; } }
        internal int DataOffset { get { return mDataOffset; } }
        internal int DataLength { get { return mDataLength; } }

        /// <summary>
        /// Index i occupies bytes 8i to 8i+7 in little-endian order, so i = 1 reads bytes 8 to 15
        /// with byte 8 as the lowest; only 0 to 3 fit the cache.
        /// </summary>
        internal long IndexValue(int i)
        {
            i *= 8;
            return ((long)mIndexBuf[i + 0]) |
                ((long)mIndexBuf[i + 1] << 8) |
                ((long)mIndexBuf[i + 2] << 16) |
                ((long)mIndexBuf[i + 3] << 24) |
                ((long)mIndexBuf[i + 4] << 32) |
                ((long)mIndexBuf[i + 5] << 40) |
                ((long)mIndexBuf[i + 6] << 48) |
                ((long)mIndexBuf[i + 7] << 56);
        }
    }
}
