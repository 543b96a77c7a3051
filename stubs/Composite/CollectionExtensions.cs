// Stand-in for the Composite Application Library's collection extension (Microsoft.Practices.Composite).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Composite
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
