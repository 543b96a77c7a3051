using System.ComponentModel.Composition;
using MediaAssistant.DAL;
using MefBasic.Helper;

namespace MediaAssistant.Management
{
    /// <summary>
    /// Reads the tags of newly added music (TagStatus "InvalidData") and links it under its
    /// categories; writes edited tags (TagStatus "InvalidFile") into the music files and relinks the
    /// music. The playing file is closed while it is written and then resumed.
    /// </summary>
    [Export]
    public class MusicFileTagUpdater : BackgroundScanner
    {
        public MusicFileTagUpdater()
        {
            Name = "Music File Tag Updater";
        }

        protected override void TryToScan()
        {
            foreach (var music in DatabaseManager.Instance.GetMusicWithInvalidData())
            {
                if (ShallReturn())
                {
                    return;
                }
                PauseIfRequested();
                DatabaseManager.Instance.UpdateTagAndLink(music);
            }
            foreach (var music in DatabaseManager.Instance.GetMusicWithInvalidFile())
            {
                if (ShallReturn())
                {
                    return;
                }
                PauseIfRequested();

                var isPlaying = false;
                SynchronizationContextHelper.Instance.Send(m =>
                    {
                        isPlaying = m.Equals(DataSource.Value.PlayingMusic);
                        if (isPlaying)
                        {
                            DataSource.Value.PauseAndClose();
                        }
                    }, music);

                DatabaseManager.Instance.UpdateFileTagAndLink(music);

                if (isPlaying)
                {
                    SynchronizationContextHelper.Instance.Send(m => DataSource.Value.ResumeClosedMusic());
                }
            }
        }
    }
}
