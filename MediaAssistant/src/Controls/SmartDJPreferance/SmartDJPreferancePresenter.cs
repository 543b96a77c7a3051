/*
 * Shows the SmartDJ preference dialog and holds four integer weights, for genre, album, artist and
 * composer, as dependency properties so the view can bind to them. The constructor loads each
 * weight from RegistryHelper, the view edits them while the dialog is open, and OnClosing decides
 * whether they are written back. Nothing reaches the registry until the dialog machinery calls
 * OnClosing.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Data;
using MediaAssistant.Helper;

namespace MediaAssistant.Controls.SmartDJPreferance
{
    /// <summary>
    /// NonShared, so each dialog gets a new presenter that starts from the registry defaults.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SmartDJPreferancePresenter : APresenter<SmartDJPreferanceView>, IDialogContentPresenter
    {
        /// <summary>
        /// Defaults are read from the registry when the type initializes; each new presenter then
        /// takes the values saved since.
        /// </summary>
        public static readonly DependencyProperty GenrePreferanceProperty =
            DependencyProperty.Register("GenrePreferance", typeof(int), typeof(SmartDJPreferancePresenter),
                                        new UIPropertyMetadata(RegistryHelper.GenrePreferance));

        public static readonly DependencyProperty AlbumPreferanceProperty =
            DependencyProperty.Register("AlbumPreferance", typeof(int), typeof(SmartDJPreferancePresenter),
                            new UIPropertyMetadata(RegistryHelper.AlbumPreferance));

        public static readonly DependencyProperty ArtistPreferanceProperty =
            DependencyProperty.Register("ArtistPreferance", typeof(int), typeof(SmartDJPreferancePresenter),
                            new UIPropertyMetadata(RegistryHelper.ArtistPreferance));

        public static readonly DependencyProperty ComposerPreferanceProperty =
            DependencyProperty.Register("ComposerPreferance", typeof(int), typeof(SmartDJPreferancePresenter),
                            new UIPropertyMetadata(RegistryHelper.ComposerPreferance));

        [ImportingConstructor]
        public SmartDJPreferancePresenter(SmartDJPreferanceView view)
            : base(view)
        {
            // These reads are needed because the metadata defaults were fixed once, when the type
            // loaded. Without them, a dialog opened after an earlier Ok would show outdated
            // values.
            GenrePreferance = RegistryHelper.GenrePreferance;
            AlbumPreferance = RegistryHelper.AlbumPreferance;
            ArtistPreferance = RegistryHelper.ArtistPreferance;
            ComposerPreferance = RegistryHelper.ComposerPreferance;
        }

        /// <summary>
        /// Closes on any result. Ok writes the values back to the registry.
        /// </summary>
        public bool OnClosing(DialogResult dialogResult)
        {
            // Edits made during a cancelled dialog stay only in this presenter, which is not
            // reused, so they are lost.
            if (dialogResult == DialogResult.Ok)
            {
                RegistryHelper.GenrePreferance = GenrePreferance;
                RegistryHelper.AlbumPreferance = AlbumPreferance;
                RegistryHelper.ArtistPreferance = ArtistPreferance;
                RegistryHelper.ComposerPreferance = ComposerPreferance;
            }
            // Returns true for every result, so no weight is checked before the dialog closes.
            return true;
        }

        /// <summary>
        /// WPF bindings set the dependency property directly and skip this setter, so logic added
        /// here would not run on edits made in the view.
        /// </summary>
        public int GenrePreferance
        {
            get { return (int)GetValue(GenrePreferanceProperty); }
            set { SetValue(GenrePreferanceProperty, value); }
        }

        public int AlbumPreferance
        {
            get { return (int)GetValue(AlbumPreferanceProperty); }
            set { SetValue(AlbumPreferanceProperty, value); }
        }

        public int ArtistPreferance
        {
            get { return (int)GetValue(ArtistPreferanceProperty); }
            set { SetValue(ArtistPreferanceProperty, value); }
        }

        public int ComposerPreferance
        {
            get { return (int)GetValue(ComposerPreferanceProperty); }
            set { SetValue(ComposerPreferanceProperty, value); }
        }
    }
}
