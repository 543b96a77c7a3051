using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using MefBasic.Helper;
using Newtonsoft.Json.Linq;

namespace MediaAssistant.Management
{
    /// <summary>
    /// Looks the pending movies up in the film database, one pass about every second.
    /// </summary>
    [Export]
    public class IMDBMovieScanner : BackgroundScanner
    {
        /// <summary>
        /// {0} is "i=" with the IMDb id or "t=" with the title.
        /// </summary>
        private const string URL = "http://www.omdbapi.com/?{0}&apikey=YOUR_OMDB_KEY";

        public IMDBMovieScanner()
        {
            Name = "IMDb Movie Scanner";
        }

        protected override void TryToScan()
        {
            var movies = DatabaseManager.Instance.UpdateProcessingMovies();
            if (!movies.Any()) return;

            foreach (var movie in movies)
            {
                if (ShallReturn()) return;
                PauseIfRequested();

                SetStatusMessage(string.Format("Searching IMDb for {0}", movie.Title ?? movie.FileName));
                JObject jsonObject;
                if (ProcessMovie(movie, out jsonObject))
                {
                    // The result lists belong to the UI thread.
                    SynchronizationContextHelper.Instance.Send(d => DataSource.Value.UpdateMovie(movie, jsonObject));
                }
                else
                {
                    DatabaseManager.Instance.MarkAsFailed(movie);
                }
                DataSource.Value.UpdateTitles();
            }
            SetStatusMessage("Ready");
        }

        /// <summary>
        /// Asks by IMDb id when the movie has one, else by its title or its file name. On success the
        /// movie's fields are filled from the answer; nothing is stored here.
        /// </summary>
        public bool ProcessMovie(Movie movie, out JObject jsonObject)
        {
            DatabaseManager.Instance.MarkAsProcessing(movie);
            var query = string.IsNullOrEmpty(movie.IMDBId)
                            ? "t=" + Uri.EscapeDataString(movie.Title ?? Path.GetFileNameWithoutExtension(movie.FileName) ?? string.Empty)
                            : "i=" + movie.IMDBId;
            jsonObject = JObject.Parse(WebRequestHelper.GetContent(string.Format(URL, query)));
            if (MediaHelper.HasError(jsonObject)) return false;

            movie.UpdateMovie(jsonObject);
            return true;
        }
    }
}
