/*
 * Exercises the movie side of the data layer through the shared DatabaseManager.Instance, so every
 * test here works on one database shared with the other classes in the Database collection, which
 * xUnit keeps from running side by side. AddMovie inserts a pending movie with a fresh Guid id.
 * Answer builds a film-database JSON answer around a given IMDb id. ResourceLines reads text lists
 * embedded in the DAL assembly. Each test adds files or movies, feeds them answers or profile
 * state, then reads the result back through the manager's own queries or, where the saved rows
 * matter, through a new MediaAssistantSqliteDbEntities context.
 */
using System;
using System.IO;
using System.Linq;
using MediaAssistant.DAL;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Movie files, film database answers, profiles and the bundled lists, through DatabaseManager.Instance.
    /// </summary>
    [Collection("Database")]
    public class MovieStoreTests
    {
        /// <summary>
        /// Boundary for the size test: a file of exactly this many bytes is expected to be kept as
        /// a movie, and one byte less is expected to be dropped.
        /// </summary>
        private const long HundredMB = 100 * 1024 * 1024;

        private static DatabaseManager Db
        {
            get { return DatabaseManager.Instance; }
        }

        private static Movie AddMovie(string title)
        {
            // A new Guid id makes each call a separate record, so titles reused across tests never
            // collide by id.
            var movie = new Movie {Id = Guid.NewGuid().ToString(), Title = title, Status = "Pending", CreateDate = DateTime.Now};
            Db.AddMovie(movie);
            return movie;
        }

        private static JObject Answer(string imdbId)
        {
            // Only the imdbID varies between calls, so two answers with the same id describe one
            // film, which the merge test relies on; the comma-separated Genre, Writer and Actors
            // strings each name two entries, matching the counts checked later.
            return JObject.Parse(@"{""Title"":""Store Test Film"",""Year"":""1999"",""Rated"":""PG"",""Released"":""01 Jan 1999"",
                ""Plot"":""A plot."",""Poster"":""N/A"",""Runtime"":""90 min"",""imdbRating"":""8.0"",""imdbVotes"":""1,000"",
                ""imdbID"":""" + imdbId + @""",""Genre"":""Store Drama, Store Crime"",""Director"":""Store Director"",
                ""Writer"":""Store Writer A, Store Writer B"",""Actors"":""Store Actor A, Store Actor B"",""Response"":""True""}");
        }

        private static string[] ResourceLines(string name)
        {
            // Resource names are the namespace plus the file name; GetManifestResourceStream
            // returns null for an unknown name, and the StreamReader constructor then throws.
            using (var reader = new StreamReader(typeof(DatabaseManager).Assembly.GetManifestResourceStream(name)))
            {
                // Splitting on both CR and LF with RemoveEmptyEntries gives one entry per line
                // whether the file uses CRLF or LF, and drops blank lines, including a trailing
                // one.
                return reader.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [DbFact]
        public void AddFileKeepsMoviesOf100MBAndDropsSmallerOnes()
        {
            var folder = TestMedia.NewFolder();
            var big = TestMedia.Sparse(folder, "Big Movie.avi", HundredMB);
            var small = TestMedia.Sparse(folder, "Small Movie.avi", HundredMB - 1);

            Db.AddFile(big);
            Db.AddFile(small);

            Assert.True(Db.IsMovieFileAdded(big));
            Assert.False(Db.IsMovieFileAdded(small));
            // The kept file is expected among the movies UpdateProcessingMovies returns as still
            // awaiting processing.
            Assert.Contains(Db.UpdateProcessingMovies(), m => m.FullPath == big);
        }

        [DbFact]
        public void SameFileElsewhereBecomesAnAlternativeLocationThatCanBeMadeDefault()
        {
            // Two new folders give the same file name and size at two different paths, which the
            // store is expected to treat as one movie found twice.
            var first = TestMedia.Sparse(TestMedia.NewFolder(), "Twice Movie.mkv", HundredMB);
            var second = TestMedia.Sparse(TestMedia.NewFolder(), "Twice Movie.mkv", HundredMB);
            Db.AddFile(first);
            Db.AddFile(second);
            var movie = Db.GetAllMovies().Single(m => m.FullPath == first);
            Assert.True(Db.HasAlternativeLocation(movie));

            // Passing the alternative path swaps the roles: it becomes FullPath, and the former
            // default becomes the only alternative location.
            Db.MakeDefaultLocation(movie, second);

            Assert.Equal(second, movie.FullPath);
            Assert.Equal(first, movie.AlternativeLocations.Single().Location);
        }

        [DbFact]
        public void ProfilesAreCreatedAndFoundByExactName()
        {
            var profile = Db.CreateProfile("Store Profile");

            Assert.True(Db.IsProfileExists("Store Profile"));
            // Name lookup is case-sensitive, so the lowercase name is not found.
            Assert.False(Db.IsProfileExists("store profile"));
            // GetProfile is expected to return the very instance CreateProfile returned, not a new
            // copy.
            Assert.Same(profile, Db.GetProfile("Store Profile"));
        }

        [DbFact]
        public void UpdateMovieLinksCategoriesAndWeighsTheRating()
        {
            var movie = AddMovie("Store Test Film");

            // UpdateMovie returns the record it stored into; no other record has this id, so that
            // is the movie passed in.
            Assert.Same(movie, Db.UpdateMovie(movie, Answer("tt9000001")));

            Assert.Equal("Done", movie.Status);
            // Each comma-separated genre becomes its own category with the leading space trimmed;
            // sorting the titles makes the check independent of link order.
            Assert.Equal(new[] {"Store Crime", "Store Drama"}, movie.Genres.Select(g => g.Title).OrderBy(t => t));
            Assert.Equal("Store Director", movie.Directors.Single().Title);
            Assert.Equal(2, movie.Writers.Count);
            Assert.Equal(2, movie.Stars.Count);
            // 1000 votes of 8.0 against 3000 at the mean of 6.9: 0.25 * 8.0 + 0.75 * 6.9.
            Assert.Equal(7.175m, Math.Round(movie.WeightedRating.Value, 3));
            using (var context = new MediaAssistantSqliteDbEntities())
            {
                // Two genres, a director, two writers, two actors, rated and year.
                Assert.Equal(9, context.Movies.Single(m => m.IMDBId == "tt9000001").LibraryItems.Count);
            }
        }

        [DbFact]
        public void UpdateMovieMergesASecondRecordOfTheSameFilm()
        {
            var known = AddMovie("Known Film");
            // This record becomes the known film for tt9000002.
            Db.UpdateMovie(known, Answer("tt9000002"));
            var file = TestMedia.Sparse(TestMedia.NewFolder(), "Found Film.avi", 10);
            var found = AddMovie("Found Film");
            // The second record carries the file location that has to survive the merge.
            Db.UpdateMovieLocation(found, file);

            // Updating with an id that is already stored returns the earlier record, which takes
            // over the file path, while the second record leaves the store.
            Assert.Same(known, Db.UpdateMovie(found, Answer("tt9000002")));

            Assert.Equal(file, known.FullPath);
            Assert.DoesNotContain(found, Db.GetAllMovies());
        }

        [DbFact]
        public void ProfileStateSelectsStarredWishedAndNewMovies()
        {
            var profile = Db.CreateProfile("State Profile");
            var movie = AddMovie("State Film");
            Db.UpdateMovieLocation(movie, TestMedia.Sparse(TestMedia.NewFolder(), "State Film.avi", 10));

            // The score and three flags passed here are expected to put the movie among the
            // starred and wish-list movies but not among the watched ones.
            Db.UpdateProfile(Db.GetOrCreateProfileMovie(profile, movie), 3, false, true, true);

            Assert.Contains(movie, Db.GetStarMovies(profile));
            Assert.Contains(movie, Db.GetWishListMovie(profile));
            Assert.DoesNotContain(movie, Db.GetWatchedMovies(profile));
            Assert.Contains(movie, Db.GetNewMovies(profile));
            // Before this call the movie counts as new for the profile; MarkAsRead clears that.
            Db.MarkAsRead(movie, profile);
            Assert.DoesNotContain(movie, Db.GetNewMovies(profile));
        }

        [DbFact]
        public void MustWatchListHoldsEachBundledIdOnce()
        {
            var ids = ResourceLines("MediaAssistant.DAL.IMDB250.txt");

            // Running the import twice checks that a repeat run adds nothing.
            Db.UpdateIMDBMustWatchList();
            Db.UpdateIMDBMustWatchList();

            var list = Db.GetFixedLibraryItem("IMDbMustWatchList");
            Assert.Equal(ids.OrderBy(i => i), list.Movies.Select(m => m.IMDBId).OrderBy(i => i));
            // Besides the list, the movie table is checked, so a second run must not insert
            // another movie row for any id.
            Assert.Equal(ids.Length, Db.GetAllMovies().Count(m => ids.Contains(m.IMDBId)));
        }

        [DbFact]
        public void ImportIMDbMoviesAddsTheBundledMovies()
        {
            var lines = ResourceLines("MediaAssistant.DAL.IMDBMovies.txt");
            var waitScreen = new CountingWaitScreen();

            // Progress goes through the wait screen: Show once with the line count as its maximum,
            // then one advance per line.
            Db.ImportIMDbMovies(waitScreen);

            Assert.Equal(lines.Length, waitScreen.Max);
            Assert.Equal(lines.Length, waitScreen.Advanced);
            foreach (var answer in lines.Select(JObject.Parse))
            {
                var movie = Db.GetAllMovies().Single(m => m.IMDBId == (string) answer["imdbID"]);
                Assert.Equal((string) answer["Title"], movie.Title);
                // Each imported movie is expected under the Director library item named in its
                // answer.
                Assert.Contains(movie, Db.GetLibraryItem((string) answer["Director"], "Director").Movies);
            }
        }

        /// <summary>
        /// Records only the maximum passed to Show and counts AdvanceProgress calls; the value
        /// argument is ignored.
        /// </summary>
        private class CountingWaitScreen : IWaitScreenService
        {
            public int Max;
            public int Advanced;

            public void Show(int max, int value)
            {
                Max = max;
            }

            public void AdvanceProgress()
            {
                Advanced++;
            }
        }
    }
}
