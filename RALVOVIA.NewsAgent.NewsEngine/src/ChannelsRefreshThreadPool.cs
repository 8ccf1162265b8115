/*
 * Runs channel refreshes on their own threads, at most the configured number at once, and queues
 * the rest. Add either starts a thread on the channel's RefreshThread or queues the channel.
 * Signal, given the id of a finished channel, frees its slot and starts the next queued one, so
 * queued work only moves forward through Signal calls. Each collection is locked on itself, and
 * wherever both are held the running lock is taken first.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	public class ChannelsRefreshThreadPool : IDisposable
	{
		private NewsSession mSession;
		private int mMaxNumberOfThreads = 5;
		private ThreadPriority mPriority;
		/// <summary>
		/// Running refreshes keyed by channel id; each entry keeps the thread that the abort
		/// methods act on.
		/// </summary>
		private Dictionary<int, PendingChannel> mRunningChannels;
		/// <summary>
		/// Channels waiting for a free slot; their entries get a thread only when Signal starts
		/// them.
		/// </summary>
		private RefreshChannelsQueue mWaitingChannels = new RefreshChannelsQueue();

		public ChannelsRefreshThreadPool(NewsSession session, int maxNumberOfThreads, ThreadPriority priority)
		{
			mSession				= session;
			mMaxNumberOfThreads		= maxNumberOfThreads;
			mPriority				= priority;
			mRunningChannels		= new Dictionary<int, PendingChannel>(maxNumberOfThreads);
		}

		public void Add(int channelId, int newsSectionId)
		{
			bool signalOverrule = false;
			// If there is an available thread, then refresh the channel on it.
			lock ( this.mRunningChannels )
			{
				if ( this.mRunningChannels.Count < mMaxNumberOfThreads )
				{
					// Do not add channel twice.
					if ( this.mRunningChannels.ContainsKey( channelId ) )
						return;

					NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(channelId);
					Thread thread = new Thread ( new ThreadStart( channel.RefreshThread ) );
					thread.Name = channelId.ToString();
					thread.Priority = this.mPriority;
					this.mRunningChannels.Add(channelId, new PendingChannel(channelId, newsSectionId, thread));
					thread.Start();
					// Set only when a channel was started or queued; the early returns for
					// duplicates skip the notification.
					signalOverrule = true;
				}
				else
				{
					// Add the channel to the waiting queue.
					lock ( this.mWaitingChannels )
					{
						if ( this.mWaitingChannels.ContainsChannel( channelId ) || this.mRunningChannels.ContainsKey( channelId ) )
							// Do not add channel twice.
							return;

						this.mWaitingChannels.Enqueue( new PendingChannel(channelId, newsSectionId) );
						signalOverrule = true;
					}
				}
			}

			// If any channels has been added then signal GUI before exiting.
			if (signalOverrule)
			{
				// Sent after the locks are released, so the session callback runs without holding
				// either collection.
				mSession.SignalNewsSectionRefreshed(newsSectionId);
			}
		}

		public void Signal(int name, int newsSectionId)
		{
			bool signalOverrule = false;
			try
			{
				lock ( this.mRunningChannels )
				{
					// Frees the finished channel's slot; an id that isn't running is ignored.
					this.mRunningChannels.Remove(name);

					lock ( this.mWaitingChannels ) 
					{
						// Check if there is new channel waiting to be refreshed.
						PendingChannel pc = this.mWaitingChannels.Dequeue();
						// A null result is treated as an empty queue; a dequeued channel that is
						// already running is dropped rather than started twice.
						if (pc != null && !this.mRunningChannels.ContainsKey(pc.ChannelId))
						{
							NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(pc.ChannelId);
							Thread thread = new Thread ( new ThreadStart( channel.RefreshThread ) );
							thread.Name = channel.Id.ToString();
							thread.Priority = this.mPriority;
							pc.Thread = thread;
							this.mRunningChannels.Add(channel.Id, pc);
							thread.Start();
						}
					}
				}
				mSession.SignalNewsSectionRefreshed(newsSectionId);
				signalOverrule = true;
			}
			catch
			{
				// If the exception came before or from the first notification, one more attempt is
				// made, and any error from it is swallowed.
				try
				{
					if (!signalOverrule)
					{
						mSession.SignalNewsSectionRefreshed(newsSectionId);
					}
				}
				catch
				{
				}
			}
		}

		public float GetSectionRefreshProgress(int sectionId)
		{
			lock ( this.mRunningChannels )
			{
				lock ( this.mWaitingChannels )
				{
					float nrofsChannels = 0;
					nrofsChannels = mWaitingChannels.NumberOfChannelsForSection(sectionId);
				
					foreach (PendingChannel pc in this.mRunningChannels.Values)
					{
						if (pc.SectionId == sectionId)
							nrofsChannels++;
					}

					NewsSection section = NewsSession.Database.GetRecord<NewsSection>(sectionId);
					float numberOfSectionChannels = section.NewsChannels(true).Count;
					// Fraction of the section already done: with 4 channels in the section, 1
					// running and 1 queued, this gives (4 - 2) / 4 = 0.5.
					float newVal = (numberOfSectionChannels - nrofsChannels) / numberOfSectionChannels;
					System.Diagnostics.Debug.Assert(!Single.IsNaN(newVal));
					return newVal;
				}
			}
		}
		
		public void Abort(int channelId)
		{
			lock ( this.mRunningChannels )
			{
				lock ( this.mWaitingChannels )
				{
					// A running channel's thread is aborted but its entry stays until Signal
					// removes it; a queued channel is simply dropped from the queue.
					if ( this.mRunningChannels.ContainsKey( channelId ) )
						this.mRunningChannels[channelId].Thread.Abort();
					else
						this.mWaitingChannels.RemoveChannel(channelId);
				}
			}
		}

		public void AbortAll()
		{
			try
			{
				lock (this.mWaitingChannels)
				{
					// The queue is emptied before any thread is aborted, so a Signal that follows
					// an abort finds nothing to start.
					this.mWaitingChannels.Clear();
				}

				lock ( this.mRunningChannels ) 
				{
					foreach ( PendingChannel pc in this.mRunningChannels.Values ) 
					{
						pc.Thread.Abort();
					}
				}
			}
			catch
			{
			}
		}

		public void AbortForSection(int sectionId)
		{
			// First we abort waiting threads
			lock (this.mWaitingChannels)
			{
				 this.mWaitingChannels.RemoveChannels(sectionId);
			}

			// Second, we search for running threads
			List<PendingChannel> threadsToAbort = new List<PendingChannel>();
			// Matching entries are copied out under the lock and aborted after it is released, so
			// the running lock isn't held during Thread.Abort.
			lock (this.mRunningChannels)
			{
				foreach( PendingChannel pc in this.mRunningChannels.Values )
				{
					if (pc.SectionId == sectionId)
					{
						threadsToAbort.Add(pc);
					}
				}
			}
			// Last we abort them all
			foreach( PendingChannel pc in threadsToAbort )
			{
				pc.Thread.Abort();
			}
		}

		public NewsSession Session 
		{
			get { return this.mSession; }
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.AbortAll();
		}

		#endregion
	}
	
}
