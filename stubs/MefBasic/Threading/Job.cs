// Stand-in for MefBasic's Job (MefBasic.Threading): runs a delegate on a background thread, handing it the job
// and the job's Store for inputs, results and stop/pause requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MefBasic.Extensions;
using MefBasic.Helper;

namespace MefBasic.Threading
{
    public enum JobStatus
    {
        Running,
        Paused
    }

    public class Job
    {
        private readonly Action<Job> _action;
        private System.Threading.Thread _thread;

        public Job(Action<Job> action)
        {
            _action = action;
            Store = new JobStore();
        }

        public JobStore Store { get; private set; }

        /// <summary>
        /// Jobs here have no parent, so every job is its own root.
        /// </summary>
        public Job Root
        {
            get { return this; }
        }

        /// <summary>
        /// Raised on the UI thread (inline without one) once the work is done.
        /// </summary>
        public event EventHandler JobCompleted;

        public void Start()
        {
            _thread = new System.Threading.Thread(Run) {IsBackground = true};
            _thread.Start();
        }

        /// <summary>
        /// Returns when the work is done. On the UI thread the dispatcher keeps running meanwhile, so the work may
        /// send to it.
        /// </summary>
        public void StartBlocked()
        {
            Start();
            WaitForCompletion();
        }

        /// <summary>
        /// Requests a stop and waits until the work has ended.
        /// </summary>
        public void Stop()
        {
            Store.StopRequested = true;
            WaitForCompletion();
        }

        public void Pause()
        {
            Store.PauseRequested = true;
        }

        public void Resume()
        {
            Store.PauseRequested = false;
            Store.Status = JobStatus.Running;
        }

        /// <summary>
        /// An exception of the work is rethrown on the UI thread, where the application handles unhandled exceptions.
        /// </summary>
        private void Run()
        {
            try
            {
                _action(this);
            }
            catch (Exception exception)
            {
                SynchronizationContextHelper.Instance.SendInBackground(d => { throw new TargetInvocationException(exception); });
            }
            SynchronizationContextHelper.Instance.SendInBackground(d =>
                {
                    var handler = JobCompleted;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                });
        }

        private void WaitForCompletion()
        {
            var dispatcher = SynchronizationContextHelper.Instance.Dispatcher;
            if (dispatcher == null || !dispatcher.CheckAccess())
            {
                _thread.Join();
                return;
            }
            while (!_thread.Join(10))
            {
                ApplicationExtension.DoDispatcherEvents(dispatcher);
            }
        }
    }

    /// <summary>
    /// Objects stored without a key are found by type (assignability), keyed ones by their key.
    /// </summary>
    public class JobStore
    {
        private readonly List<object> _objects = new List<object>();
        private readonly Dictionary<string, object> _keyedObjects = new Dictionary<string, object>();

        public bool StopRequested { get; set; }
        public bool PauseRequested { get; set; }
        public JobStatus Status { get; set; }

        public void Add(object value)
        {
            lock (_objects)
            {
                _objects.Add(value);
            }
        }

        public void Add(object value, string key)
        {
            lock (_objects)
            {
                _keyedObjects[key] = value;
            }
        }

        public void AddRange<T>(IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public T GetObject<T>()
        {
            return GetObjects<T>().FirstOrDefault();
        }

        public T GetObject<T>(string key)
        {
            return (T) GetObject(key);
        }

        public object GetObject(string key)
        {
            lock (_objects)
            {
                object value;
                _keyedObjects.TryGetValue(key, out value);
                return value;
            }
        }

        public IEnumerable<T> GetObjects<T>()
        {
            lock (_objects)
            {
                return _objects.OfType<T>().ToList();
            }
        }

        public void Remove<T>()
        {
            lock (_objects)
            {
                _objects.RemoveAll(o => o is T);
            }
        }

        public bool ContainsKey(string key)
        {
            lock (_objects)
            {
                return _keyedObjects.ContainsKey(key);
            }
        }
    }
}
