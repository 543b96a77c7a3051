using System.Linq;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Constants;
using MediaAssistant.DAL.Virtualization;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The left panel's list of the library tree, as LibraryDataSource.RefreshOrderedLibraryItems makes it.
    /// </summary>
    [Collection("Database")]
    public class BrowseTests
    {
        [DbFact]
        public void TreeListsRootsThenTheChildrenOfExpandedItemsInOrderWithTheirDepth()
        {
            var db = DatabaseManager.Instance;
            // More years than a page of the list, so the years run across a page boundary.
            for (var year = 1999; year >= 1890; year--)
            {
                db.GetYearLibraryItem(year);
            }
            var roots = db.GetRootLibraryItems().ToArray();
            var years = db.GetFixedLibraryItem(LibraryItemType.YearLibrary);
            years.IsExpanded = true;

            var items = new VirtualizingCollection<LibraryItem>(new LibraryItemProvider(roots));

            Assert.Equal(roots, items.Where(i => i.Lavel == 0));
            var movieLibrary = roots.Single(r => r.Type == LibraryItemType.MovieLibrary);
            Assert.True(items.IndexOf(years) > items.IndexOf(movieLibrary));
            Assert.Equal(1, years.Lavel);
            var listedYears = items.Skip(items.IndexOf(years) + 1).TakeWhile(i => i.Lavel == 2).Select(i => i.Title).ToArray();
            Assert.Equal(years.Children.Select(c => c.Title).OrderBy(t => t), listedYears);
            Assert.True(items.Count > 100 && listedYears.Length >= 110);

            // A closed item lists none of its children.
            years.IsExpanded = false;
            var closed = new VirtualizingCollection<LibraryItem>(new LibraryItemProvider(roots));
            Assert.Equal(items.Count - listedYears.Length, closed.Count);
            Assert.DoesNotContain(closed, i => i.Type == LibraryItemType.Year);
        }
    }
}
