/*
 * Adapts an Entity Framework EntityCollection to IItemsProvider for paged loading. It takes the
 * count from the collection and copies out one page at a time.
 */
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Linq;

namespace MediaAssistant.DAL.Virtualization
{
	public class EntityCollectionProvider<TEntity> : IItemsProvider<TEntity> where TEntity : class
	{
		private readonly EntityCollection<TEntity> _entityCollection;

		public EntityCollectionProvider(EntityCollection<TEntity> entityCollection)
		{
			_entityCollection = entityCollection;
		}

		public int FetchCount()
		{
			return _entityCollection.Count;
		}

		public IList<TEntity> FetchRange(int startIndex, int count)
		{
			// If startIndex is past the end, the result is an empty array. The last page may be
			// shorter than count.
			return _entityCollection.Skip(startIndex).Take(count).ToArray();
		}
	}
}
