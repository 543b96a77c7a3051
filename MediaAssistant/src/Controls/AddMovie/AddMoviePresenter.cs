/*
 * Sets up a new movie record that the user fills in through an "Add Movie" dialog and can enrich
 * from IMDb before it is saved. The search command shows the wait screen and runs SearchIMDb as a
 * Job. The movie goes in through the job's store, and four credit strings come back out of it by
 * key. Those strings are copied into bindable properties for display. ShowAddMovie puts this
 * presenter in the dialog, and OnClosing blocks an Ok with a blank title. On Ok the movie is
 * marked "Pending", handed to DatabaseManager, and the processing title is refreshed.
 */
using System;
using System.ComponentModel.Composition;
using MediaAssistant.DAL;
using MediaAssistant.Management;
using MefBasic;
using MefBasic.Commans;
using MefBasic.Threading;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Controls.MessageBox;
using Newtonsoft.Json.Linq;
using MediaAssistant.Data;
using MediaAssistant.Controls.WaitScreen;
using MefBasic.Data;

namespace MediaAssistant.Controls.AddMovie
{
    /// <summary>
    /// NonShared means each import builds a new presenter, so each dialog starts with its own new
    /// Movie.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddMoviePresenter : APresenter<AddMovieView>, IDialogContentPresenter
    {
        [ImportingConstructor]
        public AddMoviePresenter(AddMovieView view)
            : base(view)
        {
            // Each instance gets a unique string id from a new GUID, zero ratings and the local
            // creation time, so the record is valid before IMDb data arrives.
            this.Movie = new Movie() 
            {
                Id = Guid.NewGuid().ToString(),
                Rating = 0,
                WeightedRating = 0,
                CreateDate = DateTime.Now
            };

            this.SearchIMDbCommand = new DelegateCommand(this.ExecuteSearchIMDb);
        }

        [Import]
        private WaitScreenPresenter WaitScreen { get; set; }

        public DelegateCommand SearchIMDbCommand { get; set; }
        private void ExecuteSearchIMDb(object obj)
        {
            // The wait screen stays up across the blocking job and is hidden at the end of this
            // method.
            this.WaitScreen.Show();

            var job = new Job(this.SearchIMDb);
            // Added without a key, so SearchIMDb finds it by type through GetObject<Movie>().
            job.Store.Add(this.Movie);

            job.StartBlocked();

            // These reads depend on StartBlocked having run SearchIMDb to the end. The keys must
            // match those written there; note that the "Actors" value fills Stars.
            this.Genres = job.Store.GetObject<string>("Genre");
            this.Directors = job.Store.GetObject<string>("Director");
            this.Writers = job.Store.GetObject<string>("Writer");
            this.Stars = job.Store.GetObject<string>("Actors");

            this.WaitScreen.Hide();
        }

        /// <summary>
        /// Runs as the job body and talks to the caller only through the job's store.
        /// </summary>
        private void SearchIMDb(Job obj)
        {
            var movie = obj.Store.GetObject<Movie>();
            movie.Status = "Creating";

            JObject jsonObject;
            // The scanner works on the same Movie instance the dialog is bound to, and it also
            // hands back the raw JSON it received.
            this.IMDBMovieScanner.ProcessMovie(movie, out jsonObject);

            // Newtonsoft's explicit string conversion turns a missing token into null, so an
            // absent field stores null under its key.
            obj.Store.Add((string) jsonObject.SelectToken("Genre"), "Genre");
            obj.Store.Add((string) jsonObject.SelectToken("Director"), "Director");
            obj.Store.Add((string) jsonObject.SelectToken("Writer"), "Writer");
            obj.Store.Add((string) jsonObject.SelectToken("Actors"), "Actors");
        }

        [Import]
        private IMDBMovieScanner IMDBMovieScanner { get; set; }

        [Import]
        private LibraryDataSource DataSource { get; set; }

        #region IDialogContentPresenter Members

        /// <summary>
        /// Cancel is always allowed; only an Ok with a null, empty or whitespace title is vetoed,
        /// after showing an error box.
        /// </summary>
        public bool OnClosing(DialogResult dialogResult)
        {
            if (dialogResult == DialogResult.Ok && string.IsNullOrWhiteSpace(this.Movie.Title))
            {
                this.Resolve<MessageBoxPresenter>().Show("Movie title cannot be empty", "Error");

                return false;
            }

            return true;
        }

        #endregion

        public void ShowAddMovie()
        {
            if (this.Resolve<IDialogPresenter>().ShowDialog("Add Movie", this) == DialogResult.Ok)
            {
                // Status moves from "Creating" (set during search) to "Pending" only after the
                // user confirms.
                this.Movie.Status = "Pending";
                DatabaseManager.Instance.AddMovie(this.Movie);
                // Passes the data source's ShowDrivesMoviesOnly flag so the processing title is
                // recomputed with the current filter.
                DatabaseManager.Instance.UpdateProcessingTitle(this.DataSource.ShowDrivesMoviesOnly);
                this.WaitScreen.Hide();
            }
        }
        
        public static readonly DependencyProperty MovieProperty =
            DependencyProperty.Register("Movie", typeof (Movie), typeof (AddMoviePresenter), new UIPropertyMetadata(null));
        
        public Movie Movie
        {
            get { return (Movie) GetValue(MovieProperty); }
            set { SetValue(MovieProperty, value); }
        }

        /// <summary>
        /// Genres, Directors, Writers and Stars default to null and are set only by
        /// ExecuteSearchIMDb, so they stay empty until a search runs.
        /// </summary>
        public static readonly DependencyProperty GenresProperty =
            DependencyProperty.Register("Genres", typeof (string), typeof (AddMoviePresenter), new UIPropertyMetadata(null));

        public string Genres
        {
            get { return (string) GetValue(GenresProperty); }
            set { SetValue(GenresProperty, value); }
        }

        public static readonly DependencyProperty DirectorsProperty =
            DependencyProperty.Register("Directors", typeof (string), typeof (AddMoviePresenter), new UIPropertyMetadata(null));

        public string Directors
        {
            get { return (string) GetValue(DirectorsProperty); }
            set { SetValue(DirectorsProperty, value); }
        }

        public static readonly DependencyProperty WritersProperty =
            DependencyProperty.Register("Writers", typeof (string), typeof (AddMoviePresenter), new UIPropertyMetadata(null));

        public string Writers
        {
            get { return (string) GetValue(WritersProperty); }
            set { SetValue(WritersProperty, value); }
        }

        public static readonly DependencyProperty StarsProperty =
            DependencyProperty.Register("Stars", typeof (string), typeof (AddMoviePresenter), new UIPropertyMetadata(null));

        public string Stars
        {
            get { return (string) GetValue(StarsProperty); }
            set { SetValue(StarsProperty, value); }
        }
    }
}
