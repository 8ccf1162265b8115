/*
 * Runs downloads of enclosures on dedicated background threads, at most mMaxNumberOfThreads at a
 * time, and tracks download progress per section. EnclosuresDownloadThreadPool starts an
 * enclosure's DownloadThread at once when a slot is free and otherwise queues it in mPending;
 * Signal ends a job by removing it from mRunning, counting it for its section and starting the
 * next queued enclosure. SignalMilesStone records bytes and per-enclosure percentages, and
 * GetSectionRefreshProgress combines the section's counts with the refresh pool's progress.
 * Methods that change the collections lock mPending and then mRunning in that order, and most
 * changes end with NewsSession.SignalNewsSectionRefreshed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
    public abstract class TimesThreadPool : IDisposable
    {
        /// <summary>
        /// Defaults used until a derived constructor sets its own limit and priority.
        /// </summary>
        protected int mMaxNumberOfThreads = 5;
        protected ThreadPriority mPriority = ThreadPriority.BelowNormal;

        public int MaxNumberOfThreads
        {
            get { return (mMaxNumberOfThreads); }
            // A new limit only affects later starts; threads already running keep going.
            set { mMaxNumberOfThreads = value; }
        }

        #region Constructors

        protected TimesThreadPool()
        { 
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // Disposing aborts every queued and running job.
            AbortAll();
        }

        #endregion


        #region Methods

        public abstract void Abort(Record record);
        public abstract void AbortAll();
        public abstract float GetSectionRefreshProgress(int sectionId);
        /// <summary>
        /// Completion notice for one job; in the download pool the first argument is the enclosure
        /// id.
        /// </summary>
        public abstract void Signal(int name, int newsSectionId);
        public abstract void AbortForSection(int sectionId);
        #endregion
    }


    /// <summary>
    /// T is the record type loaded from the database by GetEnclosureProgress.
    /// </summary>
    public class EnclosuresDownloadThreadPool<T> : TimesThreadPool 
        where T : Enclosure, new()
    {
        /// <summary>
        /// Per-section counters of enclosures and bytes, total and processed, held as floats so the
        /// ratios in GetProgress need no casts.
        /// </summary>
        private class SectionProgressInfo
        {
            public int SectionId;
            public float TotalProcessed;
            public float Total;

            public float TotalBytes;
            public float TotalProcessedBytes;

            public SectionProgressInfo(int sectionId)
            {
                SectionId = sectionId;
            }

            /// <summary>
            /// Examples: 0 of 5 processed gives 0; 5 of 5 gives 1; 2 of 5 with no bytes reported
            /// gives 0.4; 300 of 1000 bytes gives 0.3; bytes reported against a byte total of 0
            /// gives 0.
            /// </summary>
            public float GetProgress()
            {
                if (TotalProcessed == 0 || Total == 0)
                    return 0;

                if (TotalProcessed == Total)
                    return 1f;

                float p = 0.0f;

                if (TotalProcessed > 0 && TotalProcessedBytes == 0)
                {
                    p = TotalProcessed / Total;
                }
                else if (TotalProcessedBytes == 0 || TotalBytes == 0)
                {
                    p = 0.0f;
                }
                else
                {
                    p = TotalProcessedBytes / TotalBytes;
                }

                // A byte ratio above 1 is capped at 0.99, so the progress reaches 1 only when
                // every enclosure is counted as processed.
                if (p > 1.0f)
                    return 0.99f;

                return p;
            }

            public void IncrementTotalProcessedBytes(int count)
            {
                TotalProcessedBytes += count;
            }

            /// <summary>
            /// Returns true when this count completes the section.
            /// </summary>
            public bool IncrementTotalProcessed()
            {
                TotalProcessed++;
                return (TotalProcessed == Total);
            }

            /// <summary>
            /// Adds one enclosure of the given size; IncrementTotalFor adds a whole batch, e.g. 3
            /// enclosures of 900 bytes in all raise Total by 3 and TotalBytes by 900.
            /// </summary>
            public void IncrementTotal(int bytes)
            {
                Total++;
                TotalBytes += bytes;
            }

            public void IncrementTotalFor(int value, int totalBytes)
            {
                Total += value;
                TotalBytes += totalBytes;
            }
        }

        /// <summary>
        /// Pairs a thread with its enclosure so aborts can find the thread by enclosure id, section
        /// or channel.
        /// </summary>
        private class RunningEnclosure
        {
            public Thread Thread;
            public Enclosure Enclosure;

            public RunningEnclosure(Thread t, Enclosure enclosure)
            {
                Thread = t;
                Enclosure = enclosure;
            }
        }

        /// <summary>
        /// Keyed by section id: counters for downloads added for that section.
        /// </summary>
        private Dictionary<int, SectionProgressInfo> mProgressInfo;
        /// <summary>
        /// Enclosures waiting for a free thread.
        /// </summary>
        private ThreadPoolQueue<Enclosure> mPending;
        /// <summary>
        /// Keyed by enclosure id: the jobs whose threads have been started; its count limits new
        /// starts.
        /// </summary>
        private Dictionary<int, RunningEnclosure> mRunning;
        /// <summary>
        /// Keyed by enclosure id: the last percentage reported by SignalMilesStone.
        /// </summary>
        private Dictionary<int, float> mEnclosuresProgress;


        public EnclosuresDownloadThreadPool(int maxNumberOfThreads, ThreadPriority priority)
        {
            mMaxNumberOfThreads = maxNumberOfThreads;
            mPriority = priority;

            mProgressInfo = new Dictionary<int, SectionProgressInfo>();
            mPending = new ThreadPoolQueue<Enclosure>();
            mRunning = new Dictionary<int, RunningEnclosure>(mMaxNumberOfThreads);
            mEnclosuresProgress = new Dictionary<int, float>();
        }

        public void Add(Enclosure enclosure)
        {
            AddInternal(enclosure, false);
        }

        public void AddToTop(Enclosure enclosure)
        {
            AddInternal(enclosure, true);
        }

        /// <summary>
        /// Adds a list of enclosures for one section; an empty list does nothing and sends no
        /// signal.
        /// </summary>
        public void AddBatch(List<Enclosure> enclosures, int totalBytes)
        {
            if (enclosures.Count == 0)
                return;

            // The whole batch is counted under the section of its first enclosure.
            int sectionId = enclosures[0].SectionId;
            SectionProgressInfo info = null;

            lock (mPending)
            {
                lock (mRunning)
                {
                    if (mProgressInfo.ContainsKey(sectionId))
                    {
                        info = mProgressInfo[sectionId];
                    }
                    else
                    {
                        info = new SectionProgressInfo(sectionId);
                        mProgressInfo.Add(sectionId, info);
                    }

                    // The batch is counted in full before the loop, each enclosure once and the
                    // byte total as given.
                    info.IncrementTotalFor(enclosures.Count, totalBytes);
                    foreach (Enclosure enc in enclosures)
                    {
                        // An enclosure whose id is already running is not started again.
                        if (mRunning.ContainsKey(enc.Id))
                            continue;

                        if (mRunning.Count < mMaxNumberOfThreads)
                        {
                            Thread t = new Thread(new ThreadStart(enc.DownloadThread));
                            t.Priority = mPriority;
                            // Background threads do not keep the process alive when it exits.
                            t.IsBackground = true;

                            RunningEnclosure item = new RunningEnclosure(t, enc);

                            mRunning.Add(enc.Id, item);

                            t.Start();
                        }
                        else
                        {
                            mPending.Enqueue(enc);
                        }
                    }
                }
            }
            // The refresh signal is sent after both locks are released.
            NewsSession.SignalNewsSectionRefreshed(sectionId);
        }


        /// <summary>
        /// Counts the enclosure for its section and starts it now or queues it; insertFirst puts it
        /// ahead of every queued item, and an id already running returns without counting.
        /// </summary>
        private void AddInternal(Enclosure enclosure, bool insertFirst)
        {
            lock (mPending)
            {
                lock (mRunning)
                {
                    if (mRunning.ContainsKey(enclosure.Id))
                        return;

                    AddToProgessInfo(enclosure, enclosure.Length);

                    if (mRunning.Count < mMaxNumberOfThreads)
                    {
                        Thread t = new Thread(new ThreadStart(enclosure.DownloadThread));
                        t.Priority = mPriority;
                        t.IsBackground = true;

                        RunningEnclosure item = new RunningEnclosure(t, enclosure);

                        mRunning.Add(enclosure.Id, item);

                        t.Start();
                    }
                    else if (insertFirst)
                    {
                        mPending.EnqueueBeforeEveryOne(enclosure);
                    }
                    else
                    {
                        mPending.Enqueue(enclosure);
                    }
                }
            }

            NewsSession.SignalNewsSectionRefreshed(enclosure.SectionId);
        }

        #region Abort

        /// <summary>
        /// A running job has its thread aborted and is removed from mRunning without being counted
        /// as processed here; a queued one is dequeued and counted so its section can still reach
        /// full progress. Any exception is swallowed, including the cast failure for a record that
        /// is not an Enclosure and a missing section entry.
        /// </summary>
        public override void Abort(Record record)
        {
            try
            {
                lock (mPending)
                {
                    lock (mRunning)
                    {
                        if (mRunning.ContainsKey(record.Id))
                        {
                            // can't dequeue from running because we don't know wich other one was downloading.
                            // newer mind, just don't dequeue anymore, the Signal() will manage keeping the order.
                            mRunning[record.Id].Thread.Abort();
                            mRunning.Remove(record.Id);
                        }
                        else
                        {
                            mPending.Remove((Enclosure)record);
                            mProgressInfo[((Enclosure)record).SectionId].IncrementTotalProcessed();
                            NewsSession.SignalNewsSectionRefreshed(((Enclosure)record).SectionId);
                        }

                        if (mEnclosuresProgress.ContainsKey(record.Id))
                            mEnclosuresProgress.Remove(record.Id);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as Abort(Record), except that the section refresh is signalled in both cases.
        /// </summary>
        public void Abort(Enclosure enc)
        {
            try
            {
                lock (mPending)
                {
                    lock (mRunning)
                    {
                        if (mRunning.ContainsKey(enc.Id))
                        {
                            // can't dequeue from running because we don't know wich other one was downloading.
                            // newer mind, just don't dequeue anymore, the Signal() will manage keeping the order.
                            mRunning[enc.Id].Thread.Abort();
                            mRunning.Remove(enc.Id);
                        }
                        else
                        {
                            mPending.Remove(enc);
                            mProgressInfo[enc.SectionId].IncrementTotalProcessed();
                        }
                        NewsSession.SignalNewsSectionRefreshed(enc.SectionId);

                        if (mEnclosuresProgress.ContainsKey(enc.Id))
                            mEnclosuresProgress.Remove(enc.Id);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties the queue and all progress data and aborts every running thread; exceptions are
        /// swallowed.
        /// </summary>
        public override void AbortAll()
        {
            try
            {
                lock (mPending)
                {
                    lock (mRunning)
                    {
                        mPending.Clear();
                        mProgressInfo.Clear();
                        mEnclosuresProgress.Clear();

                        foreach (RunningEnclosure r in mRunning.Values)
                        {
                            r.Thread.Abort();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queued jobs of the section are dequeued and counted as processed, and the threads of its
        /// running jobs are aborted after the locks are released.
        /// </summary>
        public override void AbortForSection(int sectionId)
        {
            List<RunningEnclosure> listRunning = new List<RunningEnclosure>();

            lock (mPending)
            {
                lock (mRunning)
                {
                    // Matches are copied first because mPending.List cannot be changed while it is
                    // enumerated.
                    List<Enclosure> tempList = new List<Enclosure>();
                    foreach (Enclosure enc in mPending.List)
                    {
                        if (enc.SectionId == sectionId)
                            tempList.Add(enc);
                    }

                    foreach (Enclosure enc in tempList)
                    {
                        mPending.Remove(enc);
                        mProgressInfo[sectionId].IncrementTotalProcessed();
                    }

                    foreach (RunningEnclosure r in mRunning.Values)
                    {
                        if (r.Enclosure.SectionId == sectionId)
                            listRunning.Add(r);
                    }
                }
            }

            foreach (RunningEnclosure r in listRunning)
            {
                r.Thread.Abort();
            }
            
        }

        public void AbortForChannel(int channelId)
        {
            List<RunningEnclosure> listRunning = new List<RunningEnclosure>();

            lock (mPending)
            {
                lock (mRunning)
                {
                    List<Enclosure> tempList = new List<Enclosure>();
                    foreach (Enclosure enc in mPending.List)
                    {
                        if (enc.ChannelId == channelId)
                            tempList.Add(enc);
                    }

                    // Every dequeued job is counted under the section of the first match; with no
                    // match the section is 0 and the loop below does not run.
                    int sectionId = tempList.Count == 0 ? 0 : tempList[0].SectionId;

                    foreach (Enclosure enc in tempList)
                    {
                        mPending.Remove(enc);
                        mProgressInfo[sectionId].IncrementTotalProcessed();
                    }

                    foreach (RunningEnclosure r in mRunning.Values)
                    {
                        if (r.Enclosure.ChannelId == channelId)
                            listRunning.Add(r);
                    }
                }
            }

            foreach (RunningEnclosure r in listRunning)
            {
                r.Thread.Abort();
            }

        }
        #endregion

        #region Progress related

        /// <summary>
        /// Multiplies the refresh pool's progress by this pool's download progress for the section,
        /// e.g. 0.5 × 0.4 = 0.2; without download info a finished refresh gives 1 and anything else
        /// 0.
        /// </summary>
        public override float GetSectionRefreshProgress(int sectionId)
        {
            float mult = 1f;
            float f = NewsSession.ThreadPoolRefresh.GetSectionRefreshProgress(sectionId);

            // mProgressInfo is read and changed here under mRunning, the inner lock held elsewhere.
            lock (mRunning)
            {
                if (mProgressInfo.ContainsKey(sectionId))
                {
                    mult = mProgressInfo[sectionId].GetProgress();

                    // A finished section's counters are dropped, so later downloads for it start
                    // new counters.
                    if (mult == 1f)
                        mProgressInfo.Remove(sectionId);
                }
                else if (f == 1f)
                {
                    mult = 1f;
                }
                else
                {
                    mult = 0f;
                }
            }
            return (mult * f);
        }

        /// <summary>
        /// Returns the last reported percentage of a running download; otherwise 1 if the stored
        /// record is marked Downloaded, and -1 if not.
        /// </summary>
        public float GetEnclosureProgress(int enclosureId)
        {
            lock (mRunning)
            {
                if (mEnclosuresProgress.ContainsKey(enclosureId))
                    return mEnclosuresProgress[enclosureId];
            }

            // we may get this when the enc is done processing and this function is being called
            T rec = NewsSession.Database.GetRecord<T>(enclosureId);
            if (rec.OnlineStatus == DownloadedState.Downloaded)
                return (1.0f);

            return -1.0f;
        }

        /// <summary>
        /// Adds the given bytes to the section's processed bytes, if the section has counters, and
        /// stores the enclosure's percentage, then signals a refresh.
        /// </summary>
        public void SignalMilesStone(int enclosureId, int newsSectionId, int bytes, float percentCompleted)
        {
            lock (mRunning)
            {
                if (mProgressInfo.ContainsKey(newsSectionId))
                   mProgressInfo[newsSectionId].IncrementTotalProcessedBytes(bytes);

                if (mEnclosuresProgress.ContainsKey(enclosureId))
                {
                    mEnclosuresProgress[enclosureId] = percentCompleted;
                }
                else
                {
                    mEnclosuresProgress.Add(enclosureId, percentCompleted);
                }
            }

            NewsSession.SignalNewsSectionRefreshed(newsSectionId);
        }
        

        public override void Signal(int enclosureId, int newsSectionId)
        {
            bool signaled = false;
            try
            {
                lock (mPending)
                {
                    lock (mRunning)
                    {
                        if (mRunning.ContainsKey(enclosureId))
                            mRunning.Remove(enclosureId);

                        // If the section's info was already removed, for example by AbortAll or
                        // after the progress was read, the count is skipped and the next queued
                        // job still starts.
                        if (mProgressInfo.ContainsKey(newsSectionId))
                            mProgressInfo[newsSectionId].IncrementTotalProcessed();

                        if (mEnclosuresProgress.ContainsKey(enclosureId))
                            mEnclosuresProgress.Remove(enclosureId);

                        // A null from Dequeue means nothing is waiting, so no thread is started.
                        Enclosure enc = mPending.Dequeue();

                        if (enc != null)
                        {
                            Thread t = new Thread(new ThreadStart(enc.DownloadThread));
                            t.Priority = mPriority;
                            t.IsBackground = true;

                            RunningEnclosure item = new RunningEnclosure(t, enc);
                            mRunning.Add(enc.Id, item);

                            t.Start();
                        }
                    }
                }

                NewsSession.SignalNewsSectionRefreshed(newsSectionId);
                signaled = true;

            }
            catch
            {
                // Whatever fails, the section refresh is signalled exactly once.
                if (!signaled)
                {
                    NewsSession.SignalNewsSectionRefreshed(newsSectionId);
                }
            }
        } 
        #endregion


        /// <summary>
        /// Adds one enclosure of totalBytes to its section's counters, creating them on first use;
        /// callers hold both locks.
        /// </summary>
        private void AddToProgessInfo(Enclosure enclosure, int totalBytes)
        {
            if (mProgressInfo.ContainsKey(enclosure.SectionId))
            {
                SectionProgressInfo info = mProgressInfo[enclosure.SectionId];
                info.IncrementTotal(totalBytes);
            }
            else
            {
                SectionProgressInfo info = new SectionProgressInfo(enclosure.SectionId);
                info.IncrementTotal(totalBytes);
                mProgressInfo.Add(enclosure.SectionId, info);
            }
        }
    }

}
