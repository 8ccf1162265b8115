/*
 * A first-in, first-out list of records that also lets an item jump to the front or be removed by
 * id. List returns the backing list itself, so callers can change it directly.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public class ThreadPoolQueue<T> where T : Record
	{
		private List<T> mList = new List<T>();

		public List<T> List{
			get{
				return mList;
			}
		}

		public void EnqueueBeforeEveryOne( T item )
		{
			mList.Insert( 0, item );
		}

		public void Enqueue( T item )
		{
			mList.Add( item );
		}

		/// <summary>
		/// Returns null when empty rather than throwing.
		/// </summary>
		public T Dequeue()
		{
			if( mList.Count > 0 ){
				T item = mList[0];
				mList.RemoveAt( 0 );
				return item;
			}else{
				return null;
			}
		}

		/// <summary>
		/// Removes only the first item with that id; an absent id is ignored.
		/// </summary>
		public void Remove( int itemId )
		{
			for( int i = 0; i < mList.Count; i++ ){
				T o = mList[i];
				if( o.Id == itemId ){
					mList.RemoveAt( i );
					return;
				}
			}
		}

		public void Remove( T item )
		{
			mList.Remove( item );
		}

		/// <summary>
		/// Matches by Id, whereas Contains(T) uses the list's equality for the item.
		/// </summary>
		public bool Contains( int id )
		{
			bool contains = false;
			
			foreach( T o in mList ){
				if( o.Id == id ){
					contains = true;
					break;
				}
			}

			return contains;
		}

		public bool Contains( T item )
		{
			return mList.Contains( item );
		}

		public int Count{
			get{
				return mList.Count;
			}
		}

		public void Clear()
		{
			mList.Clear();
		}
	}
}
