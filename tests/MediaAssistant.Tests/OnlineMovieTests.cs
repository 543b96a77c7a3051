/*
 * Checks online movie lookup end to end against a local server. MovieServicesFixture starts
 * MovieServicesServer and makes it the default proxy once per test class through IClassFixture, so
 * every HttpWebRequest reaches it whatever URL the code builds. The tests run
 * IMDBMovieScanner.ProcessMovie on movies known by file name, title or IMDb id, store the answers
 * through DatabaseManager and fetch posters with WebRequestHelper. They also ask for
 * recommendations, checking that these are kept in the store after the first request and counted
 * per profile.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Management;
using MovieServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Starts the film database and recommendation stand-in on a free port; every HttpWebRequest goes
    /// to it through the default proxy, as the program's would through its proxy setting.
    /// </summary>
    public class MovieServicesFixture : IDisposable
    {
        private readonly MovieServicesServer _server = new MovieServicesServer(0);

        public MovieServicesFixture()
        {
            _server.Start();
            // The default proxy is process-wide, so requests to any host go to the local server on
            // the port it reports.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _server.Port);
        }

        public void Dispose()
        {
            // Runs once after all tests in the class have finished.
            _server.Stop();
        }
    }

    /// <summary>
    /// IMDBMovieScanner.ProcessMovie and the data layer calls its scan and TasteKidService end in
    /// (the parts touching LibraryDataSource need WPF, which Mono lacks).
    /// </summary>
    [Collection("Database")]
    public class OnlineMovieTests : IClassFixture<MovieServicesFixture>
    {
        private static DatabaseManager Db
        {
            get { return DatabaseManager.Instance; }
        }

        private static Movie AddMovie(string title, string fileName)
        {
            // Title or FileName may be null, so each test chooses what the lookup starts from.
            var movie = new Movie {Id = Guid.NewGuid().ToString(), Title = title, FileName = fileName, Status = "Pending", CreateDate = DateTime.Now};
            Db.AddMovie(movie);
            return movie;
        }

        [DbFact]
        public void PendingMovieIsLookedUpByItsFileNameAndStored()
        {
            // With no title, the lookup has only the file name to go on.
            var movie = AddMovie(null, "alien.avi");
            JObject answer;

            Assert.True(new IMDBMovieScanner().ProcessMovie(movie, out answer));
            // ProcessMovie only fetches the answer; storing it is UpdateMovie's job, as the dialog
            // test shows.
            var stored = Db.UpdateMovie(movie, answer);

            Assert.Equal("Done", stored.Status);
            Assert.Equal("Alien", stored.Title);
            Assert.Equal(8.5m, stored.Rating);
            Assert.Equal(new[] {"Horror", "Sci-Fi"}, stored.Genres.Select(g => g.Title).OrderBy(t => t));
            Assert.Equal("Ridley Scott", stored.Directors.Single().Title);
            Assert.Equal(3, stored.Stars.Count);

            // The poster as the thumbnails' PosterImageConverter has it fetched and stored.
            Db.UpdatePosterImage(stored, WebRequestHelper.DownloadInCurrentThread(stored.Poster));
            using (var context = new MediaAssistantSqliteDbEntities())
            {
                // GIF89a is the GIF signature, so the stored bytes are the image itself.
                Assert.StartsWith("GIF89a", Encoding.ASCII.GetString(context.Movies.Single(m => m.Id == stored.Id).PosterImage));
            }
            // No poster ("N/A") leaves the file it would have gone to closed.
            var posterFile = Path.Combine(TestMedia.NewFolder(), "poster.jpg");
            Assert.False(WebRequestHelper.Download("N/A", posterFile));
            // Opening with FileShare.None fails while anything still holds the file, so this open
            // and close shows Download left no handle on it.
            File.Open(posterFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [DbFact]
        public void AddMovieDialogLooksUpByIdAndStoresNothingAndAnEmptySearchFindsNothing()
        {
            JObject empty;
            // A movie with no title, file name or id gives false and an answer without details.
            Assert.False(new IMDBMovieScanner().ProcessMovie(new Movie {Id = Guid.NewGuid().ToString()}, out empty));
            Assert.Null(empty.SelectToken("Genre"));

            var movie = new Movie {Id = Guid.NewGuid().ToString(), Title = "Typed Title", IMDBId = "tt0068646", Status = "Creating", CreateDate = DateTime.Now};
            JObject answer;

            Assert.True(new IMDBMovieScanner().ProcessMovie(movie, out answer));

            // The title comes from the answer even though the movie is never stored, and Status
            // stays as it was.
            Assert.Equal("The Godfather", movie.Title);
            Assert.Equal("Creating", movie.Status);
            Assert.Equal("Francis Ford Coppola", (string) answer.SelectToken("Director"));
            Assert.DoesNotContain(Db.GetAllMovies(), m => m.Id == movie.Id);
        }

        [DbFact]
        public void UnknownTitleIsNotFoundAndMarkedFailed()
        {
            var movie = AddMovie("No Such Film " + Guid.NewGuid(), null);
            JObject answer;

            Assert.False(new IMDBMovieScanner().ProcessMovie(movie, out answer));
            // A failed lookup leaves the movie Processing; marking it Failed is a separate call.
            Assert.Equal("Processing", movie.Status);
            Db.MarkAsFailed(movie);

            Assert.Contains(movie, Db.GetFailedMovies());
        }

        [DbFact]
        public void RecommendationsAreAskedOnceThenReadFromTheStoreAndCountPerProfile()
        {
            var first = Db.GetRecommendedMovies("Heat").ToArray();
            // The second call is expected to come from the store and return the same records.
            var second = Db.GetRecommendedMovies("Heat").ToArray();

            var titles = new[] {"The Godfather", "The Matrix", "The Matrix Reloaded"};
            // Distinct lets a title repeat among the returned records.
            Assert.Equal(titles, first.Select(m => m.Title).Distinct().OrderBy(t => t));
            Assert.Equal(first, second);
            // Three stored rows for the query title show the answer was saved once, not again on
            // the second call.
            Assert.Equal(3, Db.Context.RecommendedMovies.Count(r => r.QueryTitle == "Heat"));

            var profile = Db.CreateProfile("Recommendation Profile");
            foreach (var movie in first)
            {
                Db.UpdateRecommendation(movie, 1, profile);
            }
            // Refreshes the recommended library item's title, which then shows the count of
            // recommendations for the profile.
            Db.UpdateRecommendedMovieTitle(false, profile);

            Assert.Equal(first.OrderBy(m => m.Id), Db.GetRecommendedMovies(profile).OrderBy(m => m.Id));
            Assert.Equal(string.Format("Recommended ({0})", first.Length), Db.GetFixedLibraryItem("RecommendedMovieLibrary").Title);
        }
    }
}
