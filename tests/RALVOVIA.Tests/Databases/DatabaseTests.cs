/*
 * These tests store Item records in a Database kept in a fresh temporary folder and check that the
 * data survives Dispose and reopening. They cover updates, deletes, copies spread over several
 * segment files, a torn tail, index-based lists (restrict, sort, union, intersection) and refusal
 * of a folder written under another version number. xUnit makes a new instance for each test, so
 * each test gets its own folder, which Dispose deletes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using RALVOVIA.Databases;
using Xunit;

namespace RALVOVIA.Tests.Databases
{
    /// <summary>
    /// The tests restrict by index 0 with group values and sort by index 1 to get rank order.
    /// IndexQty 2 covers these two indexes.
    /// </summary>
    public class Item : RALVOVIA.Databases.Record
    {
        public long Group;
        public long Rank;
        public string Name = "";

        protected override short Signature { get { return 42; } }
        protected override int IndexQty { get { return 2; } }

        /// <summary>
        /// Read takes the fields in the same order Write puts them: Group, Rank, Name. Changing one
        /// without the other would misread every stored record.
        /// </summary>
        protected override void Read(BinaryReader r)
        {
            Group = r.ReadInt64();
            Rank = r.ReadInt64();
            Name = r.ReadString();
        }

        protected override void Write(BinaryWriter w)
        {
            w.Write(Group);
            w.Write(Rank);
            w.Write(Name);
        }
    }

    public class DatabaseTests : IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "ralvovia-db-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(mFolder)) Directory.Delete(mFolder, true);
        }

        private Item Add(Database db, long group, long rank, string name)
        {
            var item = new Item { Group = group, Rank = rank, Name = name };
            // Create stores the record and gives it the Id that the tests read back after
            // reopening.
            item.Create(db);
            return item;
        }

        [Fact]
        public void RecordsLiveThroughCreateUpdateDeleteAndReopen()
        {
            // The second argument is a version number, which OtherVersionIsRefused checks against.
            // The third is the segment-size threshold in KB.
            var db = new Database(mFolder, 1, 64);
            var kept = Add(db, 1, 5, "kept");
            var gone = Add(db, 1, 6, "gone");
            Add(db, 2, 7, "other");
            kept.Name = "renamed";
            kept.Update();
            gone.Delete();
            db.Dispose();

            Assert.True(Database.Exists(mFolder));
            db = new Database(mFolder, 1, 64);
            try
            {
                // Three records were created and one was deleted, so two remain after reopening.
                // The deleted one's index entry no longer matches group 1.
                Assert.Equal(2, db.RecordQty);
                Assert.Equal("renamed", db.GetRecord<Item>(kept.Id).Name);
                // An id that no record ever had gives null rather than throwing.
                Assert.Null(db.GetRecord<Item>(gone.Id + 100));
                Assert.Equal(new[] { "renamed" }, db.Records<Item>(0, 1L).Select(i => i.Name).ToArray());
                // a new record gets an id past every id stored before
                Assert.True(Add(db, 3, 0, "new").Id > gone.Id);
            }
            finally { db.Dispose(); }
        }

        [Fact]
        public void NewestCopyWinsAcrossSegmentFiles()
        {
            // a 1 KB threshold makes the updates roll over into new segment files
            var db = new Database(mFolder, 1, 1);
            var item = Add(db, 1, 0, "v0");
            for (int i = 1; i <= 60; i++)
            {
                item.Name = "v" + i + new string('x', 40);
                item.Update();
            }
            db.Dispose();

            Assert.True(Directory.GetFiles(mFolder, "*.db").Length > 1);
            db = new Database(mFolder, 1, 1);
            try
            {
                // All 61 copies share one id, so the reopened database counts one record. It keeps
                // the newest copy, "v60...".
                Assert.Equal(1, db.RecordQty);
                Assert.StartsWith("v60", db.GetRecord<Item>(item.Id).Name);
            }
            finally { db.Dispose(); }
        }

        [Fact]
        public void TornTailIsCutOnOpen()
        {
            var db = new Database(mFolder, 1, 64);
            var item = Add(db, 1, 0, "whole");
            db.Dispose();

            var file = Directory.GetFiles(mFolder, "*.db").Single();
            long length = new FileInfo(file).Length;
            // Four bytes appended after the last whole record look like the start of a record
            // action that never finished.
            using (var s = new FileStream(file, FileMode.Append))
                s.Write(new byte[] { 1, 9, 0, 0 }, 0, 4);   // a record action cut short

            db = new Database(mFolder, 1, 64);
            try
            {
                Assert.Equal("whole", db.GetRecord<Item>(item.Id).Name);
                Assert.Equal(1, db.RecordQty);
            }
            finally { db.Dispose(); }
            // The file is back to its length before the append, so the reopen cut the torn bytes
            // off the file itself, not just skipped them in memory.
            Assert.Equal(length, new FileInfo(file).Length);
        }

        [Fact]
        public void RecordListsRestrictSortUniteAndIntersect()
        {
            var db = new Database(mFolder, 1, 64);
            try
            {
                var a = Add(db, 1, 30, "a");
                var b = Add(db, 1, 10, "b");
                var c = Add(db, 2, 20, "c");

                var all = db.Records<Item>();
                var group1 = all.Restrict(0, 1L);
                Assert.Equal(new[] { a.Id, b.Id }, group1.InternalRecordIds.OrderBy(i => i));

                // Sort reorders the list in place by index 1 (rank): ascending gives b(10), c(20),
                // a(30), and descending reverses it.
                all.Sort(1, ListSortDirection.Ascending);
                Assert.Equal(new[] { "b", "c", "a" }, all.Select(i => i.Name).ToArray());
                all.Sort(1, ListSortDirection.Descending);
                Assert.Equal(new[] { "a", "c", "b" }, all.Select(i => i.Name).ToArray());

                var group2 = db.Records<Item>(0, 2L);
                // Group 1 (a, b) united with group 2 (c) gives 3 records. All records intersected
                // with group 2 leaves only c, and groups 1 and 2 share none.
                Assert.Equal(3, group1.Union(group2).Count);
                Assert.Equal(new[] { c.Id }, all.Intersection(group2).InternalRecordIds);
                Assert.Empty(group1.Intersection(group2));
            }
            finally { db.Dispose(); }
        }

        [Fact]
        public void OtherVersionIsRefused()
        {
            new Database(mFolder, 1, 64).Dispose();
            // The folder was written under version 1, so opening it as version 2 throws.
            Assert.Throws<DatabaseVersionException>(() => new Database(mFolder, 2, 64));
        }
    }
}
