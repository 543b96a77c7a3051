/*
 * Base for background scanners that run TryToScan repeatedly on a worker Job. Start creates a new
 * Job whose body is StartScanner; Pause, Resume and Stop act on that Job and do nothing before
 * Start or after Stop. Between passes the loop sleeps and waits out any pause request. Subclasses
 * can call ShallReturn, PauseIfRequested and CancelPendingJob to cooperate with stop and pause
 * from inside a scan.
 */
#region

using System.ComponentModel.Composition;
using MefBasic.Data;
using MefBasic.Threading;
using System;
using System.Threading;

#endregion

namespace MediaAssistant.Management
{
    public abstract class BackgroundScanner
    {
        #region Abstract Methods

        protected abstract void TryToScan();

        #endregion

        #region Protected Properties

        protected Job Job { get; set; }

        #endregion

        #region Private Methods

        private void CreateJob()
        {
            Job = new Job(StartScanner);
        }

        #endregion

        #region Imports

        [Import]
        protected Lazy<MediaAssistant.Data.LibraryDataSource> DataSource { get; set; }
        [Import]
        protected StatusMessageService StatusMessageService { get; set; }

        #endregion
        protected String Name { get; set; }
        protected Boolean CancelPendingJobRequested { get; set; }

        #region Public Methods

        public void Start()
        {
            // Each Start builds a fresh Job, so a scanner that was stopped can be started again.
            CreateJob();
            Job.Start();
        }

        public virtual void Stop()
        {
            if (Job == null)
            {
                return;
            }

            Job.Stop();
            // Clearing Job turns later Pause, Resume and Stop calls into no-ops until the next
            // Start.
            Job = null;
        }

        protected void SetStatusMessage ( String message)
        {
            this.StatusMessageService.SetStatusMessage(message);
        }


        public void Pause()
        {
            if (Job == null)
            {
                return;
            }
            // Status messages on both sides of the pause show the scanner's Name.
            this.SetStatusMessage(string.Format("Pausing {0}",this.Name));
            Job.Pause();
            this.SetStatusMessage(string.Format("{0} Paused", this.Name));
        }

        public void Resume()
        {
            if (Job == null)
            {
                return;
            }
            Job.Resume();
            this.SetStatusMessage(string.Format("{0} Resumed", this.Name));
        }

        #endregion

        #region Protected Methods

        protected void StartScanner(Job obj)
        {
            // Each pass sleeps one second and honours a pending pause before scanning. An
            // exception from one pass is logged and shown, and does not end the loop.
            while (!obj.Store.StopRequested)
            {
                if (obj.Store.StopRequested) return;
                Thread.Sleep(1000);
                PauseIfRequested();
                try
                {
                    TryToScan();
                }
                catch (Exception exception)
                {
                    MediaAssistant.DAL.Helper.Logger.Instance.Write(exception);
                    SetStatusMessage(string.Format("{0}: {1}", Name, exception.Message));
                }
            }
        }

        /// <summary>
        /// Checks for a stop request, then sleeps 100 ms before returning either way.
        /// </summary>
        protected virtual bool ShallReturn()
        {
            var isTimeToReturn = false;
            if (Job.Store.StopRequested)
            {
                isTimeToReturn = true;
            }
            Thread.Sleep(100);
            return isTimeToReturn;
        }

        /// <summary>
        /// Sets the job status to Paused and polls about every 200 ms (100 here plus 100 in
        /// ShallReturn) until the pause is lifted. It returns true only if a stop is requested
        /// meanwhile; with no pause pending it returns false at once.
        /// </summary>
        protected virtual bool PauseIfRequested()
        {
            if (Job.Store.PauseRequested)
            {
                Job.Store.Status = JobStatus.Paused;

                while (Job.Store.PauseRequested)
                {
                    if (ShallReturn())
                    {
                        return true;
                    }
                    Thread.Sleep(100);
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks, polling every 100 ms, until another thread resets CancelPendingJobRequested;
        /// nothing in this class resets it.
        /// </summary>
        protected void CancelPendingJob()
        {
            CancelPendingJobRequested = true;
            while (CancelPendingJobRequested)
            {
                Thread.Sleep(100);
            }
        }

        #endregion
    }
}
