namespace MediaAssistant.DAL
{
    #region Contexts

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class MediaAssistantEntities : global::System.Data.Objects.ObjectContext
    {
        #region Constructors

        /// <summary>
        /// Initializes a new MediaAssistantEntities object using the connection string found in the 'MediaAssistantEntities' section of the application configuration file.
        /// </summary>
        public MediaAssistantEntities()
            : base("name=MediaAssistantEntities", "MediaAssistantEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new MediaAssistantEntities object.
        /// </summary>
        public MediaAssistantEntities(string connectionString)
            : base(connectionString, "MediaAssistantEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new MediaAssistantEntities object.
        /// </summary>
        public MediaAssistantEntities(global::System.Data.EntityClient.EntityConnection connection)
            : base(connection, "MediaAssistantEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<LibraryItem> LibraryItems
        {
            get
            {
                if ((_LibraryItems == null))
                {
                    _LibraryItems = base.CreateObjectSet<LibraryItem>("LibraryItems");
                }
                return _LibraryItems;
            }
        }
        private global::System.Data.Objects.ObjectSet<LibraryItem> _LibraryItems;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<Music> Musics
        {
            get
            {
                if ((_Musics == null))
                {
                    _Musics = base.CreateObjectSet<Music>("Musics");
                }
                return _Musics;
            }
        }
        private global::System.Data.Objects.ObjectSet<Music> _Musics;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<Profile> Profiles
        {
            get
            {
                if ((_Profiles == null))
                {
                    _Profiles = base.CreateObjectSet<Profile>("Profiles");
                }
                return _Profiles;
            }
        }
        private global::System.Data.Objects.ObjectSet<Profile> _Profiles;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<ProfileMusic> ProfileMusics
        {
            get
            {
                if ((_ProfileMusics == null))
                {
                    _ProfileMusics = base.CreateObjectSet<ProfileMusic>("ProfileMusics");
                }
                return _ProfileMusics;
            }
        }
        private global::System.Data.Objects.ObjectSet<ProfileMusic> _ProfileMusics;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<ScannedDirectory> ScannedDirectories
        {
            get
            {
                if ((_ScannedDirectories == null))
                {
                    _ScannedDirectories = base.CreateObjectSet<ScannedDirectory>("ScannedDirectories");
                }
                return _ScannedDirectories;
            }
        }
        private global::System.Data.Objects.ObjectSet<ScannedDirectory> _ScannedDirectories;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<Movie> Movies
        {
            get
            {
                if ((_Movies == null))
                {
                    _Movies = base.CreateObjectSet<Movie>("Movies");
                }
                return _Movies;
            }
        }
        private global::System.Data.Objects.ObjectSet<Movie> _Movies;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<ProfileMovie> ProfileMovies
        {
            get
            {
                if ((_ProfileMovies == null))
                {
                    _ProfileMovies = base.CreateObjectSet<ProfileMovie>("ProfileMovies");
                }
                return _ProfileMovies;
            }
        }
        private global::System.Data.Objects.ObjectSet<ProfileMovie> _ProfileMovies;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<DBUpdate> DBUpdates
        {
            get
            {
                if ((_DBUpdates == null))
                {
                    _DBUpdates = base.CreateObjectSet<DBUpdate>("DBUpdates");
                }
                return _DBUpdates;
            }
        }
        private global::System.Data.Objects.ObjectSet<DBUpdate> _DBUpdates;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<RecommendedMovie> RecommendedMovies
        {
            get
            {
                if ((_RecommendedMovies == null))
                {
                    _RecommendedMovies = base.CreateObjectSet<RecommendedMovie>("RecommendedMovies");
                }
                return _RecommendedMovies;
            }
        }
        private global::System.Data.Objects.ObjectSet<RecommendedMovie> _RecommendedMovies;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Objects.ObjectSet<AlternativeLocation> AlternativeLocations
        {
            get
            {
                if ((_AlternativeLocations == null))
                {
                    _AlternativeLocations = base.CreateObjectSet<AlternativeLocation>("AlternativeLocations");
                }
                return _AlternativeLocations;
            }
        }
        private global::System.Data.Objects.ObjectSet<AlternativeLocation> _AlternativeLocations;

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the LibraryItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToLibraryItems(LibraryItem libraryItem)
        {
            base.AddObject("LibraryItems", libraryItem);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the Musics EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMusics(Music music)
        {
            base.AddObject("Musics", music);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the Profiles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToProfiles(Profile profile)
        {
            base.AddObject("Profiles", profile);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the ProfileMusics EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToProfileMusics(ProfileMusic profileMusic)
        {
            base.AddObject("ProfileMusics", profileMusic);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the ScannedDirectories EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToScannedDirectories(ScannedDirectory scannedDirectory)
        {
            base.AddObject("ScannedDirectories", scannedDirectory);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the Movies EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMovies(Movie movie)
        {
            base.AddObject("Movies", movie);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the ProfileMovies EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToProfileMovies(ProfileMovie profileMovie)
        {
            base.AddObject("ProfileMovies", profileMovie);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the DBUpdates EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDBUpdates(DBUpdate dBUpdate)
        {
            base.AddObject("DBUpdates", dBUpdate);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the RecommendedMovies EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRecommendedMovies(RecommendedMovie recommendedMovie)
        {
            base.AddObject("RecommendedMovies", recommendedMovie);
        }


        /// <summary>
        /// Deprecated Method for adding a new object to the AlternativeLocations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAlternativeLocations(AlternativeLocation alternativeLocation)
        {
            base.AddObject("AlternativeLocations", alternativeLocation);
        }

        #endregion

    }

    #endregion

}
