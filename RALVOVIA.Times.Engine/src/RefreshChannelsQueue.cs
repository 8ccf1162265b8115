/*
 * Keeps PendingChannel entries in a list used as a queue. Enqueue appends, InsertBeforeEveryOne
 * puts an entry at the front and Dequeue takes from the front, while the other methods look up or
 * remove entries by ChannelId or SectionId with linear scans. The class does no locking of its
 * own.
 */
using System.Collections.Generic;

namespace RALVOVIA.Times.Engine
{
    internal class RefreshChannelsQueue
    {
        private List<PendingChannel> mList = new List<PendingChannel>();

        public void InsertBeforeEveryOne(PendingChannel pt)
        {
            // The entry becomes the next one Dequeue returns, ahead of every queued entry.
            mList.Insert(0, pt);
        }

        public void Enqueue(PendingChannel pt)
        {
            mList.Add(pt);
        }

        /// <summary>
        /// Returns null on an empty queue instead of throwing.
        /// </summary>
        public PendingChannel Dequeue()
        {
            if (mList.Count > 0)
            {
                PendingChannel pt = mList[0];
                mList.RemoveAt(0);
                return pt;
            }
            return null;
        }

        /// <summary>
        /// Removes only the first entry with this id; a second entry for the same channel stays
        /// queued.
        /// </summary>
        public void RemoveChannel(int channelId)
        {
            for (int i = 0; i < mList.Count; i++)
            {
                if (mList[i].ChannelId == channelId)
                {
                    mList.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveChannels(int sectionId)
        {
            // Matches are collected first because removing from mList inside its foreach would
            // make the enumerator throw.
            List<PendingChannel> channelsToRemove = new List<PendingChannel>();
            foreach (PendingChannel pt in mList)
            {
                if (pt.SectionId == sectionId)
                    channelsToRemove.Add(pt);
            }

            foreach (PendingChannel pt in channelsToRemove)
            {
                mList.Remove(pt);
            }
        }

        public bool ContainsChannel(int id)
        {
            bool containsChannel = false;
            foreach (PendingChannel pt in mList)
            {
                if (pt.ChannelId == id)
                {
                    containsChannel = true;
                    break;
                }
            }

            return containsChannel;
        }

        public bool ContainsChannelInSection(int sectionId)
        {
            bool containsChannel = false;
            foreach (PendingChannel pt in mList)
            {
                if (pt.SectionId == sectionId)
                {
                    containsChannel = true;
                    break;
                }
            }

            return containsChannel;
        }

        /// <summary>
        /// Counts every entry of the section, so a channel queued twice counts twice.
        /// </summary>
        public int NumberOfChannelsForSection(int sectionId)
        {
            int i = 0;
            foreach (PendingChannel pt in mList)
            {
                if (pt.SectionId == sectionId)
                    i++;
            }

            return i;
        }

        public int Count
        {
            get
            {
                return mList.Count;
            }
        }

        public void Clear()
        {
            mList.Clear();
        }
    }
}
