using System.Collections.Generic;

namespace MediaAssistant.DAL.Virtualization
{
	/// <summary>
	/// A source of items that a virtualized list fetches page by page.
	/// </summary>
	public interface IItemsProvider<T>
	{
		int FetchCount();
		IList<T> FetchRange(int startIndex, int count);
	}
}
