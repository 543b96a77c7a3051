/*
 * Base for music DJs that choose the next track by a weighted random draw over the now-playing
 * playlist. Initialize loads the playlist tracks whose files exist, in Index order, removes the
 * playing track, and has the subclass weight the rest through CalculateProbability. Next draws in
 * a blocking Job, pushes the old track onto PreviousMusicStack and sets DataSource.PlayingMusic,
 * while Previous pops that stack. After each move the weights and cumulative weights are rebuilt,
 * and CanMoveNext and CanMovePrevious are updated on the synchronization context. DataSource must
 * be set, and Initialize called, before Next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using MefBasic.Data;
using MefBasic.Helper;
using MefBasic.Threading;
using MediaAssistant.Controls.WaitScreen;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Properties;
using MediaAssistant.DAL.Helper;


namespace MediaAssistant.MusicDJ
{
    public abstract class AMusicDJ : DependencyNotifyObject, IMusicDJ
    {

        #region Fields
        public static readonly DependencyProperty CanMoveNextProperty =
            DependencyProperty.Register("CanMoveNext", typeof(bool), typeof(AMusicDJ), new UIPropertyMetadata(false));

        public static readonly DependencyProperty CanMovePreviousProperty =
            DependencyProperty.Register("CanMovePrevious", typeof(bool), typeof(AMusicDJ), new UIPropertyMetadata(false));

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(AMusicDJ), new UIPropertyMetadata(null));
        #endregion

        [Import]
        protected System.Lazy<WaitScreenPresenter> WaitScreenPresenter { get; set; }

        /// <summary>
        /// Subclasses set Probability on each track in NextMusics, given the track now playing. It
        /// is called only when NextMusics is non-empty, and cumulative weights are computed after
        /// it returns.
        /// </summary>
        protected abstract void CalculateProbability(Music playingMusic);

        /// <summary>
        /// Each DJ gets its own Random and an empty history stack. NextMusics and AllMusics stay
        /// null until Initialize runs.
        /// </summary>
        protected AMusicDJ(string name)
        {
            Name = name;
            Random = new Random();
            PreviousMusicStack = new Stack<Music>();

        }
        private Music _initializedMusic;
        #region IMusicDJ implementation

        public Music InitializedMusic
        {
            get { return _initializedMusic; }
            private set
            {
             
                _initializedMusic = value;
            }
        }

        public List<Music> NextMusics { get; set; }

        public string Name
        {
            get { return (string) GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public void Next()
        {
             
                // GetNextMusic runs inside the job. The playing track goes in through the Store,
                // and the chosen track replaces it there. It is read back after StartBlocked
                // returns and becomes DataSource.PlayingMusic.
                var job = new Job(j =>
                    {
                        var newMusic = GetNextMusic(j.Store.GetObject<Music>());
                        j.Store.Remove<Music>();
                        j.Store.Add(newMusic);
                    });
            job.Store.Add(DataSource.PlayingMusic);
            job.StartBlocked();
            DataSource.PlayingMusic = job.Store.GetObject<Music>();
            
        }

       
        
        public void Previous()
        {
            DataSource.PlayingMusic = GetPreviousMusic();
        }

        /// <summary>
        /// Draws in [0, total weight) and takes the first track whose cumulative weight exceeds the
        /// draw. Example: 0.5, 0.8, 1.0 with a draw of 0.65 picks the second. With no match the last
        /// track is used, and an empty list gives null.
        /// </summary>
        private Music GetNextMusic(Music playingMusic)
        {
            var randomNumber = Random.NextDouble() * NextMusics.Sum(m => m.Probability);
            Music nextMusic = null;
            foreach (var next in NextMusics)
            {
                nextMusic = next;
                if (next.CumulativeProbability > randomNumber)
                {
                    break;
                }
            }

            // The track being left is pushed onto the history so Previous can return to it. A null
            // playing track is not pushed.
            if (playingMusic != null)
            {
                PreviousMusicStack.Push(playingMusic);
            }

            if (nextMusic != null)
            {
                // The chosen track is removed and its weights are zeroed so it cannot be drawn
                // again. The remaining tracks are then reweighted relative to it.
                ExcludeMusic(nextMusic);
                PrepareForNextMusic(nextMusic);
            }
            return nextMusic;
        }

       

        /// <summary>
        /// Reloads AllMusics and NextMusics from the database but keeps PreviousMusicStack as it
        /// is.
        /// </summary>
        public virtual void Initialize(Music playingMusic)
        {
            InitializedMusic = playingMusic;
            AllMusics = GetMusics();

            NextMusics = AllMusics.ToList();
            UpdateMusicStack();
            // The removal and zeroing of the playing track run through
            // SynchronizationContextHelper.Send. A track that is not in the list is only zeroed,
            // because List.Remove simply returns false.
            SynchronizationContextHelper.Instance.Send(d => ExcludeMusic(playingMusic));
            PrepareForNextMusic(playingMusic);
        }


        /// <summary>
        /// Empty hook, called after NextMusics is rebuilt and before the playing track is excluded.
        /// Subclasses may override it.
        /// </summary>
        protected virtual void UpdateMusicStack()
        {
            
        }

        #endregion


        #region Public Properties

        public List<Music> AllMusics { get; set; }

        public LibraryDataSource DataSource
        {
            set; get;
        }

        #endregion
        /// <summary>
        /// Reads the now-playing playlist on each call and returns a new list of the tracks whose
        /// file is on disk, sorted by Index.
        /// </summary>
        protected List<Music> GetMusics()
        {
            var playlist = DatabaseManager.Instance.GetNowPlayingPlaylist();
            return
                playlist.
                    Musics.Where(m => File.Exists(m.FullPath)).OrderBy(o => o.Index).ToList();
        }
        
        /// <summary>
        /// Requires a non-empty history, which CanMovePrevious reports. The current track goes back
        /// to the front of NextMusics, and the weights follow the track played again.
        /// </summary>
        private Music GetPreviousMusic()
        {
            NextMusics.Insert(0, DataSource.PlayingMusic);

            var music = PreviousMusicStack.Pop();
            PrepareForNextMusic(music);
            return music;
        }

        #region Public Properties

        public bool CanMoveNext
        {
            get { return (bool)GetValue(CanMoveNextProperty); }
            set { SetValue(CanMoveNextProperty, value); }
        }

        public bool CanMovePrevious
        {
            get { return (bool)GetValue(CanMovePreviousProperty); }
            set { SetValue(CanMovePreviousProperty, value); }
        }

        #endregion

        #region Protected Properties
        protected Random Random { get; set; }

        protected Stack<Music> PreviousMusicStack { get; set; }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Keeps running totals in list order. Four tracks at 0.25 each get 0.25, 0.5, 0.75 and
        /// 1.0, and 1.0 is returned. An empty list returns 0.
        /// </summary>
        protected double CalculateCumulativeProbability()
        {
            double total = 0;
            foreach (var music in NextMusics)
            {
                total += music.Probability;
                music.CumulativeProbability = total;
            }
            return total;
        }

        protected void ExcludeMusic(Music music)
        {
            NextMusics.Remove(music);
            music.Probability = 0;
            music.CumulativeProbability = 0;
        }

        /// <summary>
        /// CalculateProbability is skipped on an empty list, so the total is 0 and CanMoveNext
        /// becomes false. CanMovePrevious follows the history count.
        /// </summary>
        protected void PrepareForNextMusic(Music playingMusic)
        {
            if (NextMusics.Count > 0)
            {
                CalculateProbability(playingMusic);
            }
            SetMoveNext(CalculateCumulativeProbability());
            SetMovePrevious();
        }

        #endregion

        public void SetMovePrevious()
        {
            // The count is passed as state, and the flag is written through Send on the helper's
            // synchronization context. Any count above zero enables Previous.
            SynchronizationContextHelper.Instance.Send(s => CanMovePrevious = (int)s > 0, PreviousMusicStack.Count);
        }

        public void SetMoveNext(double totalProbability)
        {
            SynchronizationContextHelper.Instance.Send(s => CanMoveNext = (double)s > 0, totalProbability);
        }
    }

    
}
