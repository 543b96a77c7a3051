/*
 * Defines two Entity Framework entities. LibraryItem is a node in a tree, linked to parents and
 * children through the ParentChild association and to the movies and music filed under it. Movie
 * holds film metadata, its file location and per-profile links. Mapped scalar properties go
 * through ReportPropertyChanging/ReportPropertyChanged, so the object context tracks them. The
 * unmapped view-state properties further down only raise PropertyChanged through OnPropertyChanged
 * and are never stored. For a Movie, UpdateMovie fills the metadata from a JSON object and then
 * recomputes WeightedRating, and UpdateLibraryInformation sorts the linked LibraryItems into four
 * display lists by their Type text.
 */
namespace MediaAssistant.DAL
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [Serializable()]
    [EdmEntityType(NamespaceName="MediaAssistant.DAL", Name="LibraryItem")]
    [DataContract(IsReference=true)]
    public class LibraryItem : EntityObject
    {
        /// <summary>
        /// Factory that sets every non-nullable mapped column in one call. Id, Title and Type go
        /// through SetValidValue with nulls disallowed, so passing null for any of them throws a
        /// ConstraintException instead of creating a half-filled entity.
        /// </summary>
        public static LibraryItem CreateLibraryItem(string id, string title, string type, long index, bool hasChildren)
        {
            LibraryItem libraryItem = new LibraryItem();
            libraryItem.Id = id;
            libraryItem.Title = title;
            libraryItem.Type = type;
            libraryItem.Index = index;
            libraryItem.HasChildren = hasChildren;
            return libraryItem;
        }
        private string _Id;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only the key setter skips the change report when the value is unchanged; the
                // other setters report even when the same value is assigned again.
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    // The false argument rejects null, matching IsNullable=false on the key.
                    _Id = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        private string _Title;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                this.ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Title");
            }
        }
        private string _Type;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                this.ReportPropertyChanging("Type");
                _Type = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Type");
            }
        }
        private long _Index;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public long Index
        {
            get
            {
                return _Index;
            }
            set
            {
                this.ReportPropertyChanging("Index");
                _Index = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Index");
            }
        }
        private bool _HasChildren;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public bool HasChildren
        {
            get
            {
                return _HasChildren;
            }
            set
            {
                this.ReportPropertyChanging("HasChildren");
                _HasChildren = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("HasChildren");
            }
        }
    
        
        /// <summary>
        /// Many-to-many link to movies through LibraryMovie. Movie.LibraryItems is the other end of
        /// the same association, so adding on either side shows up on both.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "LibraryMovie", "Movie")]
        [SoapIgnore()]
        public EntityCollection<Movie> Movies
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Movie>("MediaAssistant.DAL.LibraryMovie", "Movie");
            }
            set
            {
                // A null assignment is ignored and the collection already held by the
                // RelationshipManager stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Movie>("MediaAssistant.DAL.LibraryMovie", "Movie", value);
                }
            }
        }
        
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "LibraryMusic", "Music")]
        [SoapIgnore()]
        public EntityCollection<Music> Musics
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Music>("MediaAssistant.DAL.LibraryMusic", "Music");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Music>("MediaAssistant.DAL.LibraryMusic", "Music", value);
                }
            }
        }
        
        /// <summary>
        /// Parents and Children are the two ends of the single ParentChild association, told apart
        /// only by role name. Parents uses the LibraryItem1 role and Children the LibraryItem role,
        /// so swapping the role strings would invert the tree.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "ParentChild", "LibraryItem1")]
        [SoapIgnore()]
        public EntityCollection<LibraryItem> Parents
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LibraryItem>("MediaAssistant.DAL.ParentChild", "LibraryItem1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LibraryItem>("MediaAssistant.DAL.ParentChild", "LibraryItem1", value);
                }
            }
        }
        
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "ParentChild", "LibraryItem")]
        [SoapIgnore()]
        public EntityCollection<LibraryItem> Children
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LibraryItem>("MediaAssistant.DAL.ParentChild", "LibraryItem");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LibraryItem>("MediaAssistant.DAL.ParentChild", "LibraryItem", value);
                }
            }
        }

        /// <summary>
        /// Assigning through the setter rather than the field means the default goes through the
        /// normal change-reporting path.
        /// </summary>
        public LibraryItem()
        {
            HasChildren = false;
        }

        /// <summary>
        /// Not cached: every read asks DatabaseManager.Instance again, and the order comes from
        /// that call.
        /// </summary>
        public System.Collections.Generic.IEnumerable<LibraryItem> OrderedChildren
        {
            get { return DatabaseManager.Instance.GetOrderedChildren(this); }
        }


        /// <summary>
        /// View state for a tree display, kept outside the mapped model, so it is lost when the
        /// entity is reloaded.
        /// </summary>
        private bool _isExpanded;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a binding does not see later
        /// assignments.
        /// </summary>
        public int Lavel { get; set; }

        /// <summary>
        /// Gathers the music of this item and of every descendant into one list without duplicates.
        /// Items are added depth-first, starting with this item's own music.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Music> GetAllMusic()
        {
            var allMusics = new System.Collections.Generic.List<Music>();
            AddMusicsRecursively(allMusics, this);
            return allMusics;
        }

        /// <summary>
        /// Recursion follows Children without recording visited items, so an item reached through
        /// two parents is walked twice. The Contains check keeps each Music in the result once.
        /// Contains is a linear scan, so the cost grows with the square of the result size.
        /// </summary>
        private static void AddMusicsRecursively(System.Collections.Generic.ICollection<Music> musics, LibraryItem libraryItem)
        {
            foreach (Music music in libraryItem.Musics)
            {
                if (!musics.Contains(music))
                {
                    musics.Add(music);
                }
            }

            foreach (LibraryItem item in libraryItem.Children)
            {
                AddMusicsRecursively(musics, item);
            }

        }

        /// <summary>
        /// Movie counterpart of GetAllMusic, with the same depth-first order and duplicate removal.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Movie> GetAllMovies()
        {
            var allMovies = new System.Collections.Generic.List<Movie>();
            AddMovieRecursively(allMovies, this);
            return allMovies;
        }

        /// <summary>
        /// Same walk as AddMusicsRecursively. For example, a genre with movies A and B and a child
        /// genre with B and C yields A, B, C.
        /// </summary>
        private static void AddMovieRecursively(System.Collections.Generic.ICollection<Movie> movies, LibraryItem libraryItem)
        {
            foreach (Movie movie in libraryItem.Movies)
            {
                if (!movies.Contains(movie))
                {
                    movies.Add(movie);
                }
            }

            foreach (LibraryItem item in libraryItem.Children)
            {
                AddMovieRecursively(movies, item);
            }

        }

        /// <summary>
        /// Lets a bound list show the title directly.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// True only when all three collections are empty as currently held. Music, movies and
        /// child items all count, so a node with only children is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Children.Count == 0 && Movies.Count == 0 && Musics.Count == 0;
        }
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityType(NamespaceName="MediaAssistant.DAL", Name="Movie")]
    public class Movie : EntityObject
    {
        /// <summary>
        /// Sets the non-nullable columns Id, CreateDate and PlayCount. A null id throws through the
        /// Id setter's SetValidValue.
        /// </summary>
        public static Movie CreateMovie(string id, global::System.DateTime createDate, long playCount)
        {
            Movie movie = new Movie();
            movie.Id = id;
            movie.CreateDate = createDate;
            movie.PlayCount = playCount;
            return movie;
        }
        private string _Id;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// Unlike LibraryItem.Title this column is nullable, so UpdateMovie can store a missing
        /// title as null.
        /// </summary>
        private string _Title;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                this.ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Title");
            }
        }
        private Nullable<long> _Year;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<long> Year
        {
            get
            {
                return _Year;
            }
            set
            {
                this.ReportPropertyChanging("Year");
                _Year = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Year");
            }
        }
        private string _Rated;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Rated
        {
            get
            {
                return _Rated;
            }
            set
            {
                this.ReportPropertyChanging("Rated");
                _Rated = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Rated");
            }
        }
        private Nullable<global::System.DateTime> _Released;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.DateTime> Released
        {
            get
            {
                return _Released;
            }
            set
            {
                this.ReportPropertyChanging("Released");
                _Released = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Released");
            }
        }
        private string _Plot;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Plot
        {
            get
            {
                return _Plot;
            }
            set
            {
                this.ReportPropertyChanging("Plot");
                _Plot = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Plot");
            }
        }
        private string _Poster;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Poster
        {
            get
            {
                return _Poster;
            }
            set
            {
                this.ReportPropertyChanging("Poster");
                _Poster = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Poster");
            }
        }
        private string _Runtime;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Runtime
        {
            get
            {
                return _Runtime;
            }
            set
            {
                this.ReportPropertyChanging("Runtime");
                _Runtime = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Runtime");
            }
        }
        private Nullable<decimal> _Rating;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<decimal> Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                this.ReportPropertyChanging("Rating");
                _Rating = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Rating");
            }
        }
        private Nullable<long> _Votes;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<long> Votes
        {
            get
            {
                return _Votes;
            }
            set
            {
                this.ReportPropertyChanging("Votes");
                _Votes = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Votes");
            }
        }
        private string _IMDBId;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string IMDBId
        {
            get
            {
                return _IMDBId;
            }
            set
            {
                this.ReportPropertyChanging("IMDBId");
                _IMDBId = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IMDBId");
            }
        }
        /// <summary>
        /// Required column with no null option; a Movie built with the default constructor keeps
        /// DateTime.MinValue until one is assigned.
        /// </summary>
        private global::System.DateTime _CreateDate;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                this.ReportPropertyChanging("CreateDate");
                _CreateDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CreateDate");
            }
        }
        /// <summary>
        /// FullPath can be null when the movie has no local file. IsLocal and GetFileToPlay both
        /// depend on it.
        /// </summary>
        private string _FullPath;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string FullPath
        {
            get
            {
                return _FullPath;
            }
            set
            {
                this.ReportPropertyChanging("FullPath");
                _FullPath = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("FullPath");
                // Raised after the FullPath notification so that bindings on the computed IsLocal
                // property re-read it.
                OnFullPathChanged();
            }
        }

        private string _FileName;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                this.ReportPropertyChanging("FileName");
                _FileName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("FileName");
            }
        }
        private Nullable<decimal> _Size;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<decimal> Size
        {
            get
            {
                return _Size;
            }
            set
            {
                this.ReportPropertyChanging("Size");
                _Size = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Size");
            }
        }
        private string _SizeText;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string SizeText
        {
            get
            {
                return _SizeText;
            }
            set
            {
                this.ReportPropertyChanging("SizeText");
                _SizeText = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SizeText");
            }
        }
        /// <summary>
        /// Raw image bytes are kept alongside the Poster text; nothing in this class fills them.
        /// </summary>
        private byte[] _PosterImage;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public byte[] PosterImage
        {
            get
            {
                // The getter goes through GetValidValue, the library helper for binary properties,
                // rather than returning the field as-is.
                return StructuralObject.GetValidValue(_PosterImage);
            }
            set
            {
                this.ReportPropertyChanging("PosterImage");
                _PosterImage = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PosterImage");
            }
        }
        private string _Status;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                this.ReportPropertyChanging("Status");
                _Status = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Status");
            }
        }
        private long _PlayCount;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public long PlayCount
        {
            get
            {
                return _PlayCount;
            }
            set
            {
                this.ReportPropertyChanging("PlayCount");
                _PlayCount = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PlayCount");
            }
        }
        /// <summary>
        /// Derived value written only by CalculateWeightedRating, which UpdateMovie runs after
        /// refreshing Rating and Votes.
        /// </summary>
        private Nullable<decimal> _WeightedRating;
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<decimal> WeightedRating
        {
            get
            {
                return _WeightedRating;
            }
            set
            {
                this.ReportPropertyChanging("WeightedRating");
                _WeightedRating = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("WeightedRating");
            }
        }
    
        
        /// <summary>
        /// Other paths at which the same movie may be found; GetFileToPlay falls back to them when
        /// FullPath is missing.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "FK_AlternativeLocation_0", "AlternativeLocation")]
        [SoapIgnore()]
        public EntityCollection<AlternativeLocation> AlternativeLocations
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AlternativeLocation>("MediaAssistant.DAL.FK_AlternativeLocation_0", "AlternativeLocation");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AlternativeLocation>("MediaAssistant.DAL.FK_AlternativeLocation_0", "AlternativeLocation", value);
                }
            }
        }
        
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "LibraryMovie", "LibraryItem")]
        [SoapIgnore()]
        public EntityCollection<LibraryItem> LibraryItems
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<LibraryItem>("MediaAssistant.DAL.LibraryMovie", "LibraryItem");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<LibraryItem>("MediaAssistant.DAL.LibraryMovie", "LibraryItem", value);
                }
            }
        }
        
        /// <summary>
        /// Per-profile records for this movie, searched by GetProfileMovie.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "FK_ProfileMovie_01", "ProfileMovie")]
        [SoapIgnore()]
        public EntityCollection<ProfileMovie> ProfileMovies
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ProfileMovie>("MediaAssistant.DAL.FK_ProfileMovie_01", "ProfileMovie");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ProfileMovie>("MediaAssistant.DAL.FK_ProfileMovie_01", "ProfileMovie", value);
                }
            }
        }

        /// <summary>
        /// Unmapped display position. It is separate from the mapped long Index on LibraryItem and
        /// is not saved.
        /// </summary>
        private int _index;

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Picks the first path that exists on disk right now. FullPath comes first, then each
        /// alternative location in collection order, and the result is null when none exist. A null
        /// FullPath makes File.Exists return false, so the fallback still runs.
        /// </summary>
        public string GetFileToPlay()
        {
            if (System.IO.File.Exists(FullPath))
            {
                return FullPath;
            }
            AlternativeLocation firstActiveAlternativeLocation = AlternativeLocations.FirstOrDefault(al => System.IO.File.Exists(al.Location));
            if (firstActiveAlternativeLocation == null)
            {
                return null;
            }
            return firstActiveAlternativeLocation.Location;

        }

        /// <summary>
        /// Only checks that a path is recorded, not that the file exists; GetFileToPlay does the
        /// disk check.
        /// </summary>
        public bool IsLocal
        {
            get { return FullPath != null; }
        }

        private void OnFullPathChanged()
        {
            OnPropertyChanged("IsLocal");
        }

        /// <summary>
        /// The four display lists are created up front so UpdateLibraryInformation can Clear and
        /// Add without null checks.
        /// </summary>
        public Movie()
        {
            Genres = new System.Collections.ObjectModel.ObservableCollection<LibraryItem>();
            Directors = new System.Collections.ObjectModel.ObservableCollection<LibraryItem>();
            Writers = new System.Collections.ObjectModel.ObservableCollection<LibraryItem>();
            Stars = new System.Collections.ObjectModel.ObservableCollection<LibraryItem>();
        }

        /// <summary>
        /// This list and the three below are rebuilt by UpdateLibraryInformation rather than
        /// mapped; each holds LibraryItems picked by their Type text.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<LibraryItem> _genres;


        public System.Collections.ObjectModel.ObservableCollection<LibraryItem> Genres
        {
            get { return _genres; }
            set
            {
                _genres = value;
                OnPropertyChanged("Genres");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<LibraryItem> _directors;

        public System.Collections.ObjectModel.ObservableCollection<LibraryItem> Directors
        {
            get { return _directors; }
            set
            {
                _directors = value;
                OnPropertyChanged("Directors");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<LibraryItem> _writers;

        public System.Collections.ObjectModel.ObservableCollection<LibraryItem> Writers
        {
            get { return _writers; }
            set
            {
                _writers = value;
                OnPropertyChanged("Writers");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<LibraryItem> _stars;

        public System.Collections.ObjectModel.ObservableCollection<LibraryItem> Stars
        {
            get { return _stars; }
            set
            {
                _stars = value;
                OnPropertyChanged("Stars");
            }
        }

        /// <summary>
        /// IsNew, IsStarred, Watched, IsInWishList and IsVisible are view flags kept only in memory
        /// and announced through OnPropertyChanged.
        /// </summary>
        private bool _isNew;

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        private bool _isStarred;

        public bool IsStarred
        {
            get { return _isStarred; }
            set
            {
                _isStarred = value;
                OnPropertyChanged("IsStarred");
            }
        }

        private bool _watched;

        public bool Watched
        {
            get { return _watched; }
            set
            {
                _watched = value;
                // Marking a movie watched also takes it off the wish list. Clearing Watched leaves
                // the wish-list flag alone, and IsInWishList is announced before Watched.
                if (value)
                {
                    IsInWishList = false;
                }
                OnPropertyChanged("Watched");
            }
        }

        private bool _isInWishList;

        public bool IsInWishList
        {
            get { return _isInWishList; }
            set
            {
                _isInWishList = value;
                OnPropertyChanged("IsInWishList");
            }
        }

        /// <summary>
        /// Rebuilds the four lists from LibraryItems. Clearing first means repeated calls do not
        /// pile up duplicates.
        /// </summary>
        public void UpdateLibraryInformation()
        {
            Genres.Clear();
            Writers.Clear();
            Directors.Clear();
            Stars.Clear();
            foreach (var libraryItem in LibraryItems)
            {
                // Matching is exact and case-sensitive on Type. Items of any other type, such as a
                // music genre, fall through and appear in none of the lists.
                switch (libraryItem.Type)
                {
                    case "Movie Genre":
                        Genres.Add(libraryItem);
                        break;
                    case "Writer":
                        Writers.Add(libraryItem);
                        break;
                    case "Director":
                        Directors.Add(libraryItem);
                        break;
                    case "Actor":
                        Stars.Add(libraryItem);
                        break;
                }
            }
        }

        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Copies metadata from a JSON object whose field names are read below. Text fields are
        /// assigned directly, so a missing token sets them to null. Parsed fields (Year, Released,
        /// Rating, Votes) are updated only when parsing succeeds, so a value such as "N/A" leaves
        /// the old value in place.
        /// </summary>
        public void UpdateMovie(Newtonsoft.Json.Linq.JObject jsonObject)
        {
            Title = (string)jsonObject.SelectToken("Title");
            int year;
            // A year text that is not a plain integer, such as a range, fails TryParse and leaves
            // Year unchanged.
            if (int.TryParse((string)jsonObject.SelectToken("Year"), out year))
            {
                Year = year;
            }
            Rated = (string)jsonObject.SelectToken("Rated");
            DateTime released;
            // The response's dates and numbers are read in the invariant culture, whatever the
            // machine's regional settings.
            if (DateTime.TryParse((string)jsonObject.SelectToken("Released"), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out released))
            {
                Released = released;
            }
            Plot = (string)jsonObject.SelectToken("Plot");
            Poster = (string)jsonObject.SelectToken("Poster");
            Runtime = (string)jsonObject.SelectToken("Runtime");
            decimal rating;
            // The invariant culture keeps "7.5" as 7.5 on machines whose decimal separator is a
            // comma.
            if (decimal.TryParse((string)jsonObject.SelectToken("imdbRating"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out rating))
            {
                Rating = rating;
            }
            int votes;
            // The vote text carries thousands separators, so commas are stripped before parsing.
            // For example "12,345" becomes 12345. An absent "imdbVotes" parses to nothing, like the
            // other fields. Counts beyond int range fail TryParse and leave Votes unchanged.
            if (int.TryParse(((string)jsonObject.SelectToken("imdbVotes") ?? string.Empty).Replace(",", ""), out votes))
            {
                Votes = votes;
            }
            IMDBId = (string)jsonObject.SelectToken("imdbID");
            // Must run last: the weighted value reads the Rating and Votes just written above.
            CalculateWeightedRating();
        }

        /// <summary>
        /// True when the drive-only filter is off, or when it is on and the movie has a recorded
        /// local path.
        /// </summary>
        public bool CanShow(bool showDrivesMoviesOnly)
        {
            return !showDrivesMoviesOnly || IsLocal;
        }

        /// <summary>
        /// Returns null when this movie has no ProfileMovie for the profile. selectedProfile must
        /// not be null, because its Id is read for each comparison.
        /// </summary>
        public ProfileMovie GetProfileMovie(Profile selectedProfile)
        {
            return ProfileMovies.FirstOrDefault(pm => pm.ProfileId == selectedProfile.Id);
        }

        /// <summary>
        /// MinimumVoteRequired is how many votes it takes for the movie's own rating to count for
        /// half of the result. MeanVote is the value the result is pulled toward when votes are
        /// few.
        /// </summary>
        private const double MinimumVoteRequired = 3000.0;
        private const double MeanVote = 6.9;

        /// <summary>
        /// Blends the movie's rating with MeanVote, weighting by vote count: v/(v+m)*R + m/(v+m)*C.
        /// With 3000 votes and rating 8.0 this gives 0.5*8.0 + 0.5*6.9 = 7.45. With 0 votes it
        /// gives exactly 6.9, and with many votes it approaches the movie's own rating. The
        /// arithmetic is done in double and converted to decimal at the end.
        /// </summary>
        public void CalculateWeightedRating()
        {
            // Reset first, so a movie missing either input ends up with 0 rather than a stale
            // value.
            WeightedRating = 0;
            // The guards are needed: converting a null Votes or Rating to double in the formula
            // would throw.
            if (Votes == null)
                return ;
            if (Rating == null)
                return ;
            WeightedRating = 
                (decimal)(
                    (((double)Votes / ((double)(Votes + MinimumVoteRequired))) * (double)Rating) + ((MinimumVoteRequired / ((double)Votes + MinimumVoteRequired)) * MeanVote)
                    );
        }
    }
    
}
