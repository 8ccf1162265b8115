/*
 * Supports a single-file record store. Record headers are kept in memory by record id, each
 * holding a type signature, a file offset and three 64-bit index values, and they are searched by
 * signature or by index value. HoleDirectory tracks free regions of the file as offset-to-length
 * pairs: it merges neighbours when a region is released, hands out the first region large enough
 * when space is needed, and reports the regions it sets up through its WriteHole event.
 * DatabaseTableInfo is a record whose content is a single table class name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace RALVOVIA.Databases {
    public class Transaction : IDisposable {
        private Database mDatabase;

        public Transaction(Database database) {
            mDatabase = database;
        }

        public void Commit() {
        }  

        void IDisposable.Dispose() {
        }
    }

    internal class DatabaseTableInfo : Record {
        public const int TABLE_SIGNATURE = 0x44427462;
        private string mTableClassName;

        public DatabaseTableInfo(string tableClassName) {
            mTableClassName = tableClassName;
        }
        
        protected internal override int Signature {
            get { return TABLE_SIGNATURE; }
        }

        /// <summary>
        /// Must mirror Write: the name is read back as the length-prefixed string that
        /// BinaryWriter.Write(string) produced.
        /// </summary>
        protected internal override void Read(BinaryReader r) {
            mTableClassName = r.ReadString();
        }

        protected internal override void Write(BinaryWriter w) {
            w.Write(mTableClassName);
        }
    }

    #region Record Header
    internal class RecordHeaderDictionary {
        private Dictionary<int, RecordHeader> mDictionary = new Dictionary<int,RecordHeader>();

        public RecordHeaderDictionary() {
        }

        /// <summary>
        /// The reader must be positioned at the record's three Int64 index fields. If the stream
        /// ends early, values already read are kept and the rest stay 0; for example, with only 16
        /// bytes left, index2 becomes 0. An existing entry with the same id is replaced rather than
        /// rejected.
        /// </summary>
        public void AddEntry(BinaryReader recordReader, int recordId, int signature, int fileOffset) {
            long index0 = 0, index1 = 0, index2 = 0;

            try {
                index0 = recordReader.ReadInt64();
                index1 = recordReader.ReadInt64();
                index2 = recordReader.ReadInt64();
            } catch {
            }

            RecordHeader recordHeader = new RecordHeader(signature, fileOffset, index0, index1, index2);

            mDictionary[recordId] = recordHeader;
        }

        public void Clear() {
            mDictionary.Clear();
        }

        public void RemoveEntry(int recordId) {
            mDictionary.Remove(recordId);
        }

        public int GetFileOffset(int recordSignature, int recordId) {
            RecordHeader recordHeader;

            // A missing id raises KeyNotFoundException from the indexer, which is rethrown here as
            // a plain Exception.
            try {
                recordHeader = mDictionary[recordId];
            } catch {
                throw new Exception("Record id does not exist");
            }

            // The signature check stops an id from being read as a record of the wrong type.
            if (recordSignature != recordHeader.Signature) {
                throw new Exception("Mismatch between a record id and the expected record signature");
            }

            return recordHeader.FileOffset;
        }

        public bool RecordExists(int recordId) {
            return mDictionary.ContainsKey(recordId);
        }

        /// <summary>
        /// indexId must be 0, 1 or 2, the only slots RecordHeader holds; a missing recordId throws
        /// from the dictionary indexer.
        /// </summary>
        public long GetIndexFieldValue(int recordId, int indexId) {
            return mDictionary[recordId].IndexValue(indexId);
        }

        public List<int> GetIds(int signature) {
            List<int> aList = new List<int>(mDictionary.Count);
            // Keys and Values of the same unmodified Dictionary enumerate in the same order, so
            // advancing both together pairs each id with its own header.
            Dictionary<int, RecordHeader>.KeyCollection.Enumerator keyEnumerator = mDictionary.Keys.GetEnumerator();
            Dictionary<int, RecordHeader>.ValueCollection.Enumerator valueEnumerator = mDictionary.Values.GetEnumerator();

            while (keyEnumerator.MoveNext()) {
                valueEnumerator.MoveNext();

                if (valueEnumerator.Current.Signature == signature) {
                    aList.Add(keyEnumerator.Current);
                }
            }

            // The list was sized for every entry, so capacity is shrunk to the number of matches.
            aList.TrimExcess();

            return aList;
        }

        public List<int> GetIdsUsingIndex(int signature, int indexNumber, long valueSearched) {
            List<int> aList = new List<int>(mDictionary.Count);
            Dictionary<int, RecordHeader>.KeyCollection.Enumerator keyEnumerator = mDictionary.Keys.GetEnumerator();
            Dictionary<int, RecordHeader>.ValueCollection.Enumerator valueEnumerator = mDictionary.Values.GetEnumerator();

            while (keyEnumerator.MoveNext()) {
                valueEnumerator.MoveNext();

                if (signature == valueEnumerator.Current.Signature) {
                    if (valueSearched == valueEnumerator.Current.IndexValue(indexNumber)) {
                        aList.Add(keyEnumerator.Current);
                    }
                }
            }

            aList.TrimExcess();

            return aList;
        }

        /// <summary>
        /// Treats the chosen index value as a record id and keeps records whose value appears in
        /// recordIds. List.Contains is a linear scan, so the cost grows with entries times
        /// recordIds.Count.
        /// </summary>
        public List<int> GetIdsUsingIndex(int signature, int indexNumber, List<int> recordIds) {
            List<int> aList = new List<int>(mDictionary.Count);
            Dictionary<int, RecordHeader>.KeyCollection.Enumerator keyEnumerator = mDictionary.Keys.GetEnumerator();
            Dictionary<int, RecordHeader>.ValueCollection.Enumerator valueEnumerator = mDictionary.Values.GetEnumerator();

            while (keyEnumerator.MoveNext()) {
                valueEnumerator.MoveNext();

                if (signature == valueEnumerator.Current.Signature) {
                    if (recordIds.Contains((int)valueEnumerator.Current.IndexValue(indexNumber))) {
                        aList.Add(keyEnumerator.Current);
                    }
                }
            }

            aList.TrimExcess();

            return aList;
        }

        /// <summary>
        /// Returns a map from record id to the chosen index value, for records with the given
        /// signature only.
        /// </summary>
        public Dictionary<int, long> GetIndexValues(int signature, int indexNumber) {
            Dictionary<int, long> aDictionary = new Dictionary<int, long>();
            Dictionary<int, RecordHeader>.KeyCollection.Enumerator keyEnumerator = mDictionary.Keys.GetEnumerator();
            Dictionary<int, RecordHeader>.ValueCollection.Enumerator valueEnumerator = mDictionary.Values.GetEnumerator();

            while (keyEnumerator.MoveNext()) {
                valueEnumerator.MoveNext();

                if (signature == valueEnumerator.Current.Signature) {
                    aDictionary.Add(keyEnumerator.Current, valueEnumerator.Current.IndexValue(indexNumber));
                }
            }

            return aDictionary;
        }
    }

    internal struct RecordHeader {
        private int mSignature;
        private int mFileOffset;
        /// <summary>
        /// An array is a reference type, so copies of this struct share the same index array.
        /// </summary>
        private long[] mIndexValues;

        public RecordHeader(int signature, int fileOffset, long indexValue0, long indexValue1, long indexValue2) {
            mSignature = signature;
            mFileOffset = fileOffset;
            mIndexValues = new long[] { indexValue0, indexValue1, indexValue2 };
        }

        public int Signature {
            get { return mSignature; }
        }

        public int FileOffset {
            get { return mFileOffset; }
        }

        public long IndexValue(int i) {
            return mIndexValues[i];
        }
    }
    #endregion

    public class SchemaMismatchException : Exception {
        public SchemaMismatchException()
            : base("Database schema mismatch.") {
        }
    }

    public class HoleDirectory {
        public delegate void WriteHoleDelegate(int offset, int length);

        /// <summary>
        /// Free regions keyed by file offset, with length as the value, kept in ascending offset
        /// order so that neighbours sit at adjacent indexes.
        /// </summary>
        private SortedList<int, int> mHoles;
        private int mMinimumHoleSize;

        /// <summary>
        /// initialHoleCapacity only presizes the list. minimumHoleSize is the smallest leftover
        /// that GetHole keeps as a separate hole after splitting one.
        /// </summary>
        public HoleDirectory(int initialHoleCapacity, int minimumHoleSize) {
            mHoles = new SortedList<int, int>(initialHoleCapacity);
            mMinimumHoleSize = minimumHoleSize;
        }

        public void TrimExcess() {
            mHoles.TrimExcess();
        }

        public event WriteHoleDelegate WriteHole;

        public void Add(int offset, int length, int fileLength) {
            bool sizeIncreased = false;

            // SortedList.Add throws ArgumentException if a hole already starts at this offset.
            mHoles.Add(offset, length);

            int i = mHoles.IndexOfKey(offset);

            // Merges with the preceding hole when it ends exactly here. With hole {100:20},
            // Add(120, 30) drops the new entry, moves i to 0, and gives offset 100 and length 50.
            if (i > 0 && mHoles.Keys[i - 1] + mHoles.Values[i - 1] == offset) {
                mHoles.RemoveAt(i);
                i--;
                offset = mHoles.Keys[i];
                length += mHoles.Values[i];
                sizeIncreased = true;
            }

            // Merges with the following hole when this one ends exactly at its start.
            if (i < mHoles.Count - 1 && offset + length == mHoles.Keys[i + 1]) {
                length += mHoles.Values[i + 1];
                mHoles.RemoveAt(i + 1);
                sizeIncreased = true;
            }

            // A merged hole keeps the key already stored at index i, so removing and re-adding it
            // leaves it at index i, and the end-of-file check below removes the right entry.
            if (sizeIncreased) {
                mHoles.RemoveAt(i);
                mHoles.Add(offset, length);
            }

            // A hole that reaches the end of the file is dropped from the directory, but it is
            // still reported below.
            if (offset + length >= fileLength) {
                mHoles.RemoveAt(i);
            }

            OnWriteHole(offset, length);
        }

        /// <summary>
        /// First fit in offset order, not best fit. If no hole is large enough, the region at
        /// fileLength, the current end of the file, is reported and returned.
        /// </summary>
        public int GetHole(int desiredLength, int fileLength) {
            int i = 0;
            bool foundCandidate = false;
            foreach (int holeLength in mHoles.Values) {
                if (holeLength >= desiredLength) {
                    foundCandidate = true;
                    break;
                }

                i++;
            }
            
            if (!foundCandidate) {
                OnWriteHole(fileLength, desiredLength);
                return fileLength;
            }

            int offset = mHoles.Keys[i];
            int holeLength1 = mHoles.Values[i];

            mHoles.RemoveAt(i);

            int leftovers = holeLength1 - desiredLength;

            // The hole is split only when the leftover is at least mMinimumHoleSize. Otherwise the
            // caller gets the whole hole, no event is raised, and the extra bytes are no longer
            // tracked.
            if (leftovers >= mMinimumHoleSize) {
                int newOffset = offset + desiredLength;
                int newHoleLength = holeLength1 - desiredLength;

                // Example: with hole {200:100}, desiredLength 60 and a minimum of 16, the leftover
                // is 40, so (260, 40) is added and reported, and then (200, 60) is reported for
                // the allocated part.
                mHoles.Add(newOffset, newHoleLength);

                OnWriteHole(newOffset, newHoleLength);
                holeLength1 -= newHoleLength;
                OnWriteHole(offset, holeLength1);
            }

            return offset;
        }

        public int HoleQty {
            get { return mHoles.Count; }
        }

        /// <summary>
        /// True only when a hole starts exactly at this offset, not when the offset lies inside a
        /// hole.
        /// </summary>
        public bool Contains(int offset) {
            return mHoles.ContainsKey(offset);
        }

        /// <summary>
        /// The event is raised only when at least one handler is subscribed.
        /// </summary>
        private void OnWriteHole(int offset, int length) {
            if (WriteHole != null) {
                WriteHole(offset, length);
            }
        }
    }
}
