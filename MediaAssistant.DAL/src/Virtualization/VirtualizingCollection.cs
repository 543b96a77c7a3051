/*
 * Presents an IItemsProvider as a read-only IList that loads items in pages of 100 and caches each
 * page by its number, so a bound list pulls only the pages it actually reads. Count is asked once
 * and pages are never dropped or reloaded, so later changes in the provider are not seen by this
 * instance. Every mutating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MediaAssistant.DAL.Virtualization
{
	/// <summary>
	/// A read-only list over an items provider: the count is asked once, and the items a page at a time when one
	/// of them is first read.
	/// </summary>
	public class VirtualizingCollection<T> : IList<T>
	{
		private const int PageSize = 100;
		private readonly IItemsProvider<T> _itemsProvider;
		private readonly Dictionary<int, IList<T>> _pages = new Dictionary<int, IList<T>>();
		/// <summary>
		/// -1 means the provider has not been asked yet; any count of zero or more is kept from
		/// then on.
		/// </summary>
		private int _count = -1;

		public VirtualizingCollection(IItemsProvider<T> itemsProvider)
		{
			_itemsProvider = itemsProvider;
		}

		public int Count
		{
			get
			{
				if (_count < 0)
				{
					_count = _itemsProvider.FetchCount();
				}
				return _count;
			}
		}

		public T this[int index]
		{
			get
			{
				IList<T> page;
				// Index 250 lies in page 250 / 100 = 2. On a miss, items 200 to 299 are fetched
				// and cached under key 2.
				if (!_pages.TryGetValue(index / PageSize, out page))
				{
					page = _itemsProvider.FetchRange(index / PageSize * PageSize, PageSize);
					_pages[index / PageSize] = page;
				}
				// 250 % 100 = 50, the position inside that page. The provider's last page may be
				// shorter, so an index past its end fails in the page's own indexer.
				return page[index % PageSize];
			}
			set { throw new NotSupportedException(); }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			// Enumeration, IndexOf, Contains and CopyTo all walk by index, so they end up loading
			// every page.
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int IndexOf(T item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (Equals(this[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		public bool Contains(T item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			for (int i = 0; i < Count; i++)
			{
				array[arrayIndex + i] = this[i];
			}
		}

		public void Add(T item)
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		public bool Remove(T item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}
	}
}
