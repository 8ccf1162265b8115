/*
 * Runs channel refreshes on background threads, at most mMaxNumberOfThreads at a time. Running
 * channels are kept in a dictionary keyed by channel id, and the rest wait in a queue. Each thread
 * runs the channel's RefreshThread and is named with the channel id. Signal takes that id when a
 * refresh ends, frees its slot and starts the next waiting channel. Section begin and refreshed
 * events go through NewsSession, and progress is computed from both collections. Wherever both
 * locks are nested, mRunningChannels is taken before mWaitingChannels; keeping that order avoids
 * deadlock.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.Databases;
using System.Threading;


namespace RALVOVIA.Times.Engine
{
	public class ChannelsRefreshThreadPool : TimesThreadPool
	{
		#region Data Members
		/// <summary>
		/// The count of this dictionary is the number of busy slots, compared with
		/// mMaxNumberOfThreads.
		/// </summary>
		private Dictionary<int, PendingChannel> mRunningChannels; // Key: channelId, Value: PendingChannel
		private RefreshChannelsQueue mWaitingChannels = new RefreshChannelsQueue();
		#endregion Data Members
		
		#region Constructors
		public ChannelsRefreshThreadPool(int maxNumberOfThreads, ThreadPriority priority)
		{
			mMaxNumberOfThreads = maxNumberOfThreads;
			mPriority = priority;
			mRunningChannels = new Dictionary<int, PendingChannel>(maxNumberOfThreads);
		}
		#endregion Constructors
		
		#region Methods
		public void Add(int channelId, int newsSectionId)
		{
			AddInternal(channelId, newsSectionId, false);
		}
		
		public void AddToTop(int channelId, int newsSectionId)
		{
			AddInternal(channelId, newsSectionId, true);
		}

		private void AddInternal(int channelId, int newsSectionId, bool insertFirst)
		{
			// Set when a thread starts at once, or when a channel is queued and no other channel
			// of its section is waiting. For example, queuing two channels of section 5 while all
			// slots are busy raises the event only for the first. It is raised after both locks
			// are released.
			bool raiseBeginSectionRefreshEvent = false;
			lock (mRunningChannels)
			{
				if (mRunningChannels.Count < mMaxNumberOfThreads)
				{
					// With a free slot the channel is started immediately, so only the running set
					// is checked for a duplicate.
					if (mRunningChannels.ContainsKey(channelId)) return;
					
					NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(channelId);
					Thread t = new Thread(new ThreadStart(channel.RefreshThread));
					t.Name = channelId.ToString();
					t.Priority = mPriority;
					t.IsBackground = true;
					// The dictionary entry is added before Start, while the lock is still held.
					mRunningChannels.Add(channelId, new PendingChannel(channelId, newsSectionId, t));
					t.Start();
					raiseBeginSectionRefreshEvent = true;
				}
				else
				{
					lock (mWaitingChannels)
					{
						if (mWaitingChannels.ContainsChannel(channelId) || mRunningChannels.ContainsKey(channelId)) return;
						
						if (!mWaitingChannels.ContainsChannelInSection(newsSectionId)) raiseBeginSectionRefreshEvent = true;
			
						if (insertFirst) mWaitingChannels.InsertBeforeEveryOne(new PendingChannel(channelId, newsSectionId));
						else mWaitingChannels.Enqueue(new PendingChannel(channelId, newsSectionId));
					}
				}
			}
			if (raiseBeginSectionRefreshEvent) NewsSession.SignalNewsSectionBeginRefresh(newsSectionId);
		}

		public override void Signal(int name, int newsSectionId)
		{
			bool refreshedEventSent = false;
			try
			{
				lock (mRunningChannels)
				{
					// the name of the thread is the id of a enqueued channel
					if (!mRunningChannels.ContainsKey(name)) return;
					// An id not in the running set leaves at the return above without raising the
					// refreshed event; otherwise the slot freed here is refilled from the queue.
					mRunningChannels.Remove(name);
					lock(mWaitingChannels)
					{
						// Dequeue yields null when the queue is empty (checked below); a dequeued
						// channel that is already running is dropped rather than started twice.
						PendingChannel pc = mWaitingChannels.Dequeue();
						if (pc != null && !mRunningChannels.ContainsKey(pc.ChannelId))
						{
							NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(pc.ChannelId);
							Thread t = new Thread(new ThreadStart(channel.RefreshThread));
							t.Name = channel.Id.ToString();
							t.Priority = mPriority;
							t.IsBackground = true;
							pc.Thread = t;
							mRunningChannels.Add(channel.Id, pc);

							t.Start();
						}
					}
				}
				// Uses the section passed in, which belongs to the finished channel, not the one
				// just started.
				NewsSession.SignalNewsSectionRefreshed(newsSectionId);
				refreshedEventSent = true;
			}
			catch
			{
				try
				{
					// The refreshed event is still sent if something threw before it, but never
					// twice.
					if (!refreshedEventSent) NewsSession.SignalNewsSectionRefreshed(newsSectionId);
				}
				catch{}
			}
		}
		
		public override float GetSectionRefreshProgress(int sectionId)
		{
			float returnValue;
			try
			{
				lock(mRunningChannels)
				{
					lock(mWaitingChannels)
					{
						// the remaining channels to refresh
						returnValue = 0;
						// Remaining channels are the waiting plus the running ones in this
						// section, and progress is (total - remaining) / total. For example, 4
						// channels with 1 waiting and 1 running gives (4 - 2) / 4 = 0.5.
						returnValue = mWaitingChannels.NumberOfChannelsForSection(sectionId);
						foreach (PendingChannel pc in mRunningChannels.Values)
						{
							if (pc.SectionId == sectionId) returnValue++;
						}
						NewsSection section = NewsSession.Database.GetRecord<NewsSection>(sectionId);
						float total = section.NewsChannels(true).Count;
						// An empty section, or any failure caught below, reports 1, which means
						// complete.
						if (total == 0) returnValue = 1;
						else returnValue = (total - returnValue) / total;
					}
				}
			}
			catch
			{
				returnValue = 1;
			}
			return returnValue;
		}

		public override void Abort(Record record)
		{
			try
			{
				Int32 channelId = record.Id;
				lock(mRunningChannels)
				{
					lock(mWaitingChannels)
					{
						// A running channel has its thread aborted; a waiting one is only removed
						// from the queue.
						if (mRunningChannels.ContainsKey(channelId))
						{
							mRunningChannels[channelId].Thread.Abort();
						}
						else mWaitingChannels.RemoveChannel(channelId);
					}
				}
			}
			catch{}
		}
		
		public override void AbortAll()
		{
			try
			{
				lock(mWaitingChannels)
				{
					// The queue is emptied first, so any Signal that follows has nothing left to
					// dequeue and start.
					mWaitingChannels.Clear();
				}
				lock(mRunningChannels)
				{
					foreach (PendingChannel pc in mRunningChannels.Values)
					{
						pc.Thread.Abort();
					}
				}
			}
			catch{}
		}
		
		public override void AbortForSection(int sectionId)
		{
			try
			{
				lock(mWaitingChannels)
				{
					mWaitingChannels.RemoveChannels(sectionId);
				}
				List<PendingChannel> channelsToBeAborted = new List<PendingChannel>();
				lock(mRunningChannels)
				{
					foreach (PendingChannel pc in mRunningChannels.Values)
					{
						if (pc.SectionId == sectionId)
						{
							channelsToBeAborted.Add(pc);
						}
					}
				}

				// Threads are aborted after mRunningChannels is released; only the matching
				// entries were copied under the lock.
				foreach (PendingChannel pc in channelsToBeAborted) pc.Thread.Abort();
			}
			catch{}
		}
		#endregion Methods
	}
}
