/*
 * Checks data-layer rules that need no database: file kind by extension, size and time formatting,
 * error detection in film-database answers, Movie.UpdateMovie with its weighted rating, and the
 * parent chain of LibraryItemType values. The constructor sets the invariant culture, and because
 * xUnit builds a new instance for each test, every test starts from it. Expected strings such as
 * "1.5 KB" and "2,048 GB" therefore read the same on any machine.
 */
using System;
using System.Globalization;
using System.Threading;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Constants;
using MediaAssistant.DAL.Helper;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Rules of the data layer that need no database: file kinds and sizes, play times, film-database
    /// answers, weighted ratings and the library tree.
    /// </summary>
    public class RulesTests
    {
        public RulesTests()
        {
            // The weighted rating test switches to de-DE partway through and relies on this to
            // start invariant.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void FilesAreMusicOrMovieByExtensionInAnyCase()
        {
            Assert.True(Utility.IsMusicFile("song.MP3") && Utility.IsMusicFile("song.wma"));
            Assert.True(Utility.IsMovieFile("FILM.AVI") && Utility.IsMovieFile("film.3g2"));
            // Music and movie extensions don't overlap: mp3 isn't a movie and mkv isn't music.
            Assert.False(Utility.IsMovieFile("song.mp3") || Utility.IsMusicFile("film.mkv"));
            Assert.False(Utility.IsMusicFile("notes.txt") || Utility.IsMovieFile("notes.txt"));
        }

        [Fact]
        public void SizesShowInTheLargestUnitReachedUpToGB()
        {
            // 1023 stays in bytes, 1536 becomes 1.5 KB and the movie threshold is 100 MB; 2048 GB
            // stays in GB with a group separator, since GB is the largest unit.
            Assert.Equal("1023 Bytes", Utility.GetFileSize(1023));
            Assert.Equal("1.5 KB", Utility.GetFileSize(1536));
            Assert.Equal("100 MB", Utility.GetFileSize(Utility.MinMovieFileSize));
            Assert.Equal("2,048 GB", Utility.GetFileSize(2048L * 1024 * 1024 * 1024));
        }

        [Fact]
        public void PlayTimesShowHoursOnlyWhenThereAreAny()
        {
            // 125 s is 2 min 5 s; 3725 s is 1 h 2 min 5 s, so hours appear; -90 s keeps its sign
            // ahead of 01:30.
            Assert.Equal("00:00", ConvertTo.String(TimeSpan.Zero));
            Assert.Equal("02:05", ConvertTo.String(TimeSpan.FromSeconds(125)));
            Assert.Equal("01:02:05", ConvertTo.String(TimeSpan.FromSeconds(3725)));
            Assert.Equal("-01:30", ConvertTo.String(TimeSpan.FromSeconds(-90)));
        }

        [Fact]
        public void FilmDatabaseAnswerIsAnErrorWhenResponseSaysFalseOrError()
        {
            // A Response of False or Error counts as an error; True does not.
            Assert.True(MediaHelper.HasError(JObject.Parse("{\"Response\":\"False\",\"Error\":\"Movie not found!\"}")));
            Assert.True(MediaHelper.HasError(JObject.Parse("{\"Response\":\"Error\"}")));
            Assert.False(MediaHelper.HasError(JObject.Parse("{\"Response\":\"True\"}")));
        }

        [Fact]
        public void MovieTakesFilmDatabaseDetailsAndBlendsItsRatingTowardTheMean()
        {
            var movie = new Movie();
            movie.UpdateMovie(JObject.Parse("{\"Title\":\"Inception\",\"Year\":\"2010\",\"Rated\":\"PG-13\",\"Runtime\":\"148 min\"," +
                                            "\"imdbRating\":\"8.0\",\"imdbVotes\":\"1,000\",\"imdbID\":\"tt1375666\"}"));
            Assert.Equal(2010, movie.Year);
            Assert.Equal(1000, movie.Votes);
            Assert.Equal("tt1375666", movie.IMDBId);
            // 1000 votes give the 8.0 rating a quarter of the weight, the same 7.175 the store
            // test expects.
            Assert.Equal(7.175m, movie.WeightedRating);

            // Unparsable numbers keep the stored ones; the rating is blended again from them.
            movie.UpdateMovie(JObject.Parse("{\"Title\":\"Inception\",\"Year\":\"N/A\",\"imdbRating\":\"N/A\",\"imdbVotes\":\"N/A\"}"));
            Assert.Equal(2010, movie.Year);
            Assert.Equal(7.175m, movie.WeightedRating);

            // A not-found answer has no vote count and keeps it; numbers read the same under any culture.
            movie.UpdateMovie(JObject.Parse("{\"Response\":\"False\",\"Error\":\"Movie not found!\"}"));
            Assert.Equal(1000, movie.Votes);
            // Under de-DE the dot is a group separator, so culture-bound parsing would read 7.5 as
            // 75; the expected 7.5 shows invariant parsing.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            movie.UpdateMovie(JObject.Parse("{\"imdbRating\":\"7.5\"}"));
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(7.5m, movie.Rating);

            // With Rating unset, a preset WeightedRating of 7 is recalculated to 0.
            var unrated = new Movie {Votes = 5000, WeightedRating = 7};
            unrated.CalculateWeightedRating();
            Assert.Equal(0, unrated.WeightedRating);
        }

        [Fact]
        public void LeavesHangUnderTheirCategoryUnderTheRootOfTheirKind()
        {
            // Each music leaf sits under a category that is a last parent and can have children,
            // and that category sits under the music root.
            foreach (var leaf in new[] {LibraryItemType.Album, LibraryItemType.Artist, LibraryItemType.Genre, LibraryItemType.Composer})
            {
                var category = LibraryItemType.GetParentType(leaf);
                Assert.True(LibraryItemType.IsLastParent(category) && LibraryItemType.CanHaveChildren(category));
                Assert.Equal(LibraryItemType.MusicLibrary, LibraryItemType.GetParentType(category));
                Assert.True(LibraryItemType.IsMusicItem(leaf) && !LibraryItemType.IsMovieItem(leaf));
            }
            // Movie leaves follow the same shape under the movie root.
            foreach (var leaf in new[] {LibraryItemType.Actor, LibraryItemType.Director, LibraryItemType.Writer,
                                        LibraryItemType.Rated, LibraryItemType.Year, LibraryItemType.MovieGenre})
            {
                var category = LibraryItemType.GetParentType(leaf);
                Assert.True(LibraryItemType.IsMovieLeaf(leaf) && LibraryItemType.IsLastParent(category));
                Assert.Equal(LibraryItemType.MovieLibrary, LibraryItemType.GetParentType(category));
                Assert.True(LibraryItemType.IsMovieItem(leaf) && !LibraryItemType.IsMusicItem(leaf));
            }
            Assert.Equal(LibraryItemType.PlayListLibrary, LibraryItemType.GetParentType(LibraryItemType.Playlist));
            Assert.True(LibraryItemType.IsRootItem(LibraryItemType.PlayListLibrary));
            // A root item's parent type is the empty string.
            Assert.Equal(string.Empty, LibraryItemType.GetParentType(LibraryItemType.MovieLibrary));
            // The wish list node takes no children.
            Assert.False(LibraryItemType.CanHaveChildren(LibraryItemType.WishListLibrary));
        }
    }
}
