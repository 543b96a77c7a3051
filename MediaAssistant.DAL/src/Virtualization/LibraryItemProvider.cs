using System.Collections.Generic;
using System.Linq;

namespace MediaAssistant.DAL.Virtualization
{
	/// <summary>
	/// Lists the library tree as the left panel shows it: each root followed by the children of the expanded
	/// items, in their order, each item with its depth in Lavel. The list is taken once, when the provider is made.
	/// </summary>
	public class LibraryItemProvider : IItemsProvider<LibraryItem>
	{
		private readonly List<LibraryItem> _items = new List<LibraryItem>();

		public LibraryItemProvider(IEnumerable<LibraryItem> rootItems)
		{
			lock (DatabaseManager.LockObject)
			{
				foreach (var rootItem in rootItems)
				{
					Add(rootItem, 0);
				}
			}
		}

		private void Add(LibraryItem libraryItem, int lavel)
		{
			libraryItem.Lavel = lavel;
			_items.Add(libraryItem);
			if (libraryItem.IsExpanded)
			{
				foreach (var child in libraryItem.OrderedChildren)
				{
					Add(child, lavel + 1);
				}
			}
		}

		public int FetchCount()
		{
			return _items.Count;
		}

		public IList<LibraryItem> FetchRange(int startIndex, int count)
		{
			return _items.Skip(startIndex).Take(count).ToArray();
		}
	}
}
