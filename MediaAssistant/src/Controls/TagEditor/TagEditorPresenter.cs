/*
 * Drives the tag-editing dialog for a set of music tracks. ShowDialog pauses the background
 * scanner, and SetupInitialProperties fills the pick lists and pre-checks each field on which the
 * tracks agree. The shared dialog presenter then shows the view. On Ok, UpdateMusics copies every
 * checked field onto the tracks and hands the changed ones to a Job whose action saves them
 * through DatabaseManager. The title flags are tied together in DoPropertyChanged, so choosing the
 * file name forces title editing on and locks the title text box.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Management;
using MefBasic;
using MefBasic.Data;
using MefBasic.Threading;
using Microsoft.Practices.Composite.Events;

#endregion

namespace MediaAssistant.Controls.TagEditor
{
    /// <summary>
    /// NonShared makes each import a new presenter, so the editable flags and field values never
    /// carry over from an earlier dialog.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class TagEditorPresenter : APresenter<TagEditorView>, IDialogContentPresenter
    {
        #region Public Dependency Properties

        public static readonly DependencyProperty AlbumsProperty =
            DependencyProperty.Register("Albums", typeof(IEnumerable<String>), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty AlbumProperty =
            DependencyProperty.Register("Album", typeof(String), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsAlbumEditableProperty =
            DependencyProperty.Register("IsAlbumEditable", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsArtistEditableProperty =
            DependencyProperty.Register("IsArtistEditable", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty ArtistsProperty =
            DependencyProperty.Register("Artists", typeof(IEnumerable<String>), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty ArtistProperty =
            DependencyProperty.Register("Artist", typeof (string), typeof (TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty ComposersProperty =
            DependencyProperty.Register("Composers", typeof(IEnumerable<String>), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty ComposerProperty =
            DependencyProperty.Register("Composer", typeof(String), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsComposerEditableProperty =
            DependencyProperty.Register("IsComposerEditable", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty GenresProperty =
            DependencyProperty.Register("Genres", typeof(IEnumerable<String>), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty GenreProperty =
            DependencyProperty.Register("Genre", typeof(String), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Only these three properties register a change callback; DoPropertyChanged acts on the
        /// two title flags and does nothing for IsGenreEditable.
        /// </summary>
        public static readonly DependencyProperty IsGenreEditableProperty =
            DependencyProperty.Register("IsGenreEditable", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false, OnPropertyChanged));

        public static readonly DependencyProperty IsEditTitleCheckedProperty =
            DependencyProperty.Register("IsEditTitleChecked", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false, OnPropertyChanged));

        public static readonly DependencyProperty IsUseFilenameCheckedProperty =
            DependencyProperty.Register("IsUseFilenameChecked", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// Derived rather than set by the user: it is true only while title editing is on and the
        /// file name option is off.
        /// </summary>
        public static readonly DependencyProperty IsTitleEditableProperty =
            DependencyProperty.Register("IsTitleEditable", typeof(Boolean), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(String), typeof(TagEditorPresenter),
                                        new UIPropertyMetadata(null));


        #endregion

        #region Constructors & Initial Setup

        [ImportingConstructor]
        public TagEditorPresenter(TagEditorView view) : base(view)
        {
        }

        #endregion

        #region Imports

        /// <summary>
        /// Used by ShowDialog to pause and resume background scanning around the edit.
        /// </summary>
        [Import]
        public BackgroundScannerManager BackgroundScannerManager { get; set; }

        #endregion
        /// <summary>
        /// Returns the dialog's result unchanged. Tracks are written only when the user confirms
        /// with Ok, and any other result leaves every track untouched.
        /// </summary>
        public DialogResult ShowDialog ( IEnumerable<Music> musics)
        {
            // The scanner stays paused for the whole dialog and the save step, and is resumed
            // afterwards whatever the result.
            this.BackgroundScannerManager.Pause();
            // Must run before the dialog opens, so the view's lists and fields are already filled
            // when it appears.
            SetupInitialProperties(musics);
            var dialogResult = Resolve<IDialogPresenter>()
                .ShowDialog("Edit Tags", this);

            if (dialogResult == DialogResult.Ok)
            {
                UpdateMusics(musics);
            }

            this.BackgroundScannerManager.Resume();

            return dialogResult;
        }

        /// <summary>
        /// Applies each checked field to every track in place, advancing progress once per track.
        /// Only tracks that got at least one change are collected for the save job; for example, 5
        /// tracks with only Genre checked give 5 updated tracks, and with nothing checked the list
        /// is empty.
        /// </summary>
        private void UpdateMusics(IEnumerable<Music> musics)
        {
            // Raised for the in-memory loop and lowered again before the save job is created.
            DatabaseManager.Instance.TurnOffSaving = true;

            // The total is the track count, so the loop's one AdvanceProgress per track reaches it
            // exactly.
            WaitScreenService.Show(musics.Count(),0);

            var updatedMusics = new List<Music>();
            foreach (var music in musics)
            {
                var hasUpdated = false;

                // File name mode has an effect only while title editing is checked.
                if (IsEditTitleChecked)
                {
                    string title;

                    // File name mode gives each track its own title; for example, a FileName
                    // ending in "Song.mp3" becomes "Song". Otherwise all tracks get the same typed
                    // Title.
                    if (IsUseFilenameChecked)
                    {
                        title = Path.GetFileNameWithoutExtension(music.FileName);
                    }
                    else
                    {
                        title = Title;
                    }

                    music.Title = title;
                    hasUpdated = true;
                }

                // A checked field overwrites the tag with the field's current value, even when
                // that value is null or empty.
                if (IsAlbumEditable)
                {
                    music.Album = Album;
                    hasUpdated = true;
                }

                if (IsArtistEditable)
                {
                    music.Artist = Artist;
                    hasUpdated = true;
                }

                if (IsComposerEditable)
                {
                    music.Composer = Composer;
                    hasUpdated = true;
                }

                if (IsGenreEditable)
                {
                    music.Genre = Genre;
                    hasUpdated = true;
                }

                // Every changed track gets this TagStatus string before it is queued; unchanged
                // tracks keep theirs.
                if (hasUpdated)
                {
                    music.TagStatus = "InvalidFile";
                    updatedMusics.Add(music);
                }

                WaitScreenService.AdvanceProgress();
            }
            DatabaseManager.Instance.TurnOffSaving = false;

            // The changed tracks are saved and relinked by UpdateMusicAction; the tag writer then
            // puts them into the files.
            var job = new Job(UpdateMusicAction);
            // The list reaches UpdateMusicAction through the job's store, where it is read back by
            // its type.
            job.Store.Add(updatedMusics);
            job.StartBlocked();
          
            // Hidden only after the job has been started with StartBlocked.
            WaitScreenService.Hide();
        }

        [Import]
        public WaitScreenService WaitScreenService { get; set; }

        /// <summary>
        /// Runs as the job body. It takes the list from the root job's store, so it relies on the
        /// List&lt;Music&gt; added above, and saves each track in list order.
        /// </summary>
        private void UpdateMusicAction(Job obj)
        {
            var musics = obj.Root.Store.GetObject<List<Music>>();
            foreach (var music in musics)
            {
                DatabaseManager.Instance.UpdateAndLink(music);
            }

        }

        /// <summary>
        /// Fills the four pick lists with known library titles sorted alphabetically, and
        /// pre-checks each field whose non-blank values are all equal across the selection.
        /// </summary>
        private void SetupInitialProperties(IEnumerable<Music> musics)
        {
            // The category name selects which library items supply the list; only their titles are
            // kept.
            Albums = DatabaseManager.Instance.GetKnownLibraryItems("Album").Select(o => o.Title).OrderBy(o => o);
            Artists = DatabaseManager.Instance.GetKnownLibraryItems("Artist").Select(o => o.Title).OrderBy(o => o);
            Composers = DatabaseManager.Instance.GetKnownLibraryItems("Composer").Select(o => o.Title).OrderBy(o => o);
            Genres = DatabaseManager.Instance.GetKnownLibraryItems("Genre").Select(o => o.Title).OrderBy(o => o);

            // Blank values are ignored, so agreement means at most one distinct non-blank value.
            // Albums "A", "A" and "" give {"A"}, so the field is prefilled and checked. "A" and
            // "B" give two values, so the field stays null and unchecked. All blank gives none, so
            // the field is checked with a null value.
            var distinctAlbums = musics.Where(m => !string.IsNullOrWhiteSpace(m.Album)).Select(m => m.Album).Distinct();
            if (distinctAlbums.Count() <= 1)
            {
                Album = distinctAlbums.SingleOrDefault();
                IsAlbumEditable = true;
            }

            var distinctArtists = musics.Where(m => !string.IsNullOrWhiteSpace(m.Artist)).Select(m => m.Artist).Distinct();
            if (distinctArtists.Count() <= 1)
            {
                Artist = distinctArtists.SingleOrDefault();
                IsArtistEditable = true;
            }

            var distinctComposers = musics.Where(m => !string.IsNullOrWhiteSpace(m.Composer)).Select(m => m.Composer).Distinct();
            if (distinctComposers.Count() <= 1)
            {
                Composer = distinctComposers.SingleOrDefault();
                IsComposerEditable = true;
            }

            var distinctGenres = musics.Where(m => !string.IsNullOrWhiteSpace(m.Genre)).Select(m => m.Genre).Distinct();
            if (distinctGenres.Count() <= 1)
            {
                Genre = distinctGenres.SingleOrDefault();
                IsGenreEditable = true;
            }

            // Titles follow the same rule but set IsEditTitleChecked, which through
            // DoPropertyChanged also enables the title text box unless file name mode is on.
            var distinctTitles = musics.Where(m => !string.IsNullOrWhiteSpace(m.Title)).Select(m => m.Title).Distinct();
            if (distinctTitles.Count() <= 1)
            {
                Title = distinctTitles.SingleOrDefault();
                IsEditTitleChecked = true;
            }
        }

        #region IDialogContentPresenter Members

        /// <summary>
        /// Closing is never vetoed, whatever button closed the dialog.
        /// </summary>
        public bool OnClosing(DialogResult dialogResult)
        {
            return true;
        }

        #endregion

        #region Public Properties
        [ Import]
        public LibraryDataSource DataSource { get; set; }

        public IEnumerable<String> Albums
        {
            get { return (IEnumerable<String>)GetValue(AlbumsProperty); }
            set { SetValue(AlbumsProperty, value); }
        }

        public String Album
        {
            get { return (String)GetValue(AlbumProperty); }
            set { SetValue(AlbumProperty, value); }
        }


        public Boolean IsAlbumEditable
        {
            get { return (Boolean)GetValue(IsAlbumEditableProperty); }
            set { SetValue(IsAlbumEditableProperty, value); }
        }

        public Boolean IsArtistEditable
        {
            get { return (Boolean)GetValue(IsArtistEditableProperty); }
            set { SetValue(IsArtistEditableProperty, value); }
        }

        public IEnumerable<String> Artists
        {
            get { return (IEnumerable<String>)GetValue(ArtistsProperty); }
            set { SetValue(ArtistsProperty, value); }
        }

        public String Artist
        {
            get { return (String)GetValue(ArtistProperty); }
            set { SetValue(ArtistProperty, value); }
        }

        public IEnumerable<String> Composers
        {
            get { return (IEnumerable<String>)GetValue(ComposersProperty); }
            set { SetValue(ComposersProperty, value); }
        }

        public String Composer
        {
            get { return (String)GetValue(ComposerProperty); }
            set { SetValue(ComposerProperty, value); }
        }

        public Boolean IsComposerEditable
        {
            get { return (Boolean)GetValue(IsComposerEditableProperty); }
            set { SetValue(IsComposerEditableProperty, value); }
        }

        public IEnumerable<String> Genres
        {
            get { return (IEnumerable<String>)GetValue(GenresProperty); }
            set { SetValue(GenresProperty, value); }
        }

        public String Genre
        {
            get { return (String)GetValue(GenreProperty); }
            set { SetValue(GenreProperty, value); }
        }

        public Boolean IsGenreEditable
        {
            get { return (Boolean)GetValue(IsGenreEditableProperty); }
            set { SetValue(IsGenreEditableProperty, value); }
        }


        #endregion

        /// <summary>
        /// Keeps IsTitleEditable equal to IsEditTitleChecked and not IsUseFilenameChecked after
        /// either flag changes.
        /// </summary>
        protected override void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                case "IsEditTitleChecked":
                    IsTitleEditable = !IsUseFilenameChecked && IsEditTitleChecked;
                    break;

                // Turning file name mode on also checks title editing, which re-enters this method
                // for IsEditTitleChecked; both paths end with IsTitleEditable false. Turning it
                // off leaves title editing checked and re-enables the text box.
                case "IsUseFilenameChecked":
                    if (IsUseFilenameChecked)
                    {
                        IsEditTitleChecked = true;
                    }
                    IsTitleEditable = !IsUseFilenameChecked && IsEditTitleChecked;
                    break;
            }
        }

        public Boolean IsEditTitleChecked
        {
            get { return (Boolean)GetValue(IsEditTitleCheckedProperty); }
            set { SetValue(IsEditTitleCheckedProperty, value); }
        }

        public Boolean IsUseFilenameChecked
        {
            get { return (Boolean)GetValue(IsUseFilenameCheckedProperty); }
            set { SetValue(IsUseFilenameCheckedProperty, value); }
        }

        public Boolean IsTitleEditable
        {
            get { return (Boolean)GetValue(IsTitleEditableProperty); }
            set { SetValue(IsTitleEditableProperty, value); }
        }

        public String Title
        {
            get { return (String)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


    }
}
