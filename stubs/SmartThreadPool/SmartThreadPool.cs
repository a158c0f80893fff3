// Stand-in for the SmartThreadPool library (Amib.Threading); not the real library.
// Written from the calls the parts make: a pool of real worker threads that starts suspended
// when asked, work-item groups that cap how many of their items run at once, results that wait.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);

    public class STPStartInfo
    {
        public bool StartSuspended { get; set; }
        public int MaxWorkerThreads { get; set; } = 25;
        public int MinWorkerThreads { get; set; }
    }

    public class WIGStartInfo
    {
        public bool FillStateWithArgs { get; set; }
    }

    public interface IWorkItemResult
    {
        /// <summary>Waits for the work item to finish and returns what its callback returned.</summary>
        object Result { get; }
    }

    public interface IWorkItemsGroup
    {
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state);
        void Start();
        void WaitForIdle();
    }

    internal class WorkItem : IWorkItemResult
    {
        private readonly WorkItemCallback _callback;
        private readonly object _state;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private object _result;
        private Exception _error;

        public WorkItem(WorkItemCallback callback, object state)
        {
            _callback = callback;
            _state = state;
        }

        public void Execute()
        {
            try { _result = _callback(_state); }
            catch (Exception ex) { _error = ex; }
            finally { _done.Set(); }
        }

        public object Result
        {
            get
            {
                _done.WaitOne();
                if (_error != null)
                    throw new Exception("The work item threw an exception", _error);
                return _result;
            }
        }
    }

    public class SmartThreadPool
    {
        private readonly STPStartInfo _info;
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly object _lock = new object();
        private bool _started;
        private int _threads;
        private int _idle;

        public SmartThreadPool(STPStartInfo info)
        {
            _info = info ?? new STPStartInfo();
            if (!_info.StartSuspended)
                Start();
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_started) return;
                _started = true;
                while (_threads < Math.Max(_info.MinWorkerThreads, 0) && _threads < Max)
                    AddThread();
                Dispatch();
            }
        }

        public IWorkItemsGroup CreateWorkItemsGroup(int concurrency, WIGStartInfo info)
        {
            return new WorkItemsGroup(this, concurrency);
        }

        private int Max => Math.Max(_info.MaxWorkerThreads, 1);

        internal void Enqueue(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                if (_started) Dispatch();
            }
        }

        // Called under _lock: wakes an idle worker or adds one while below the maximum.
        private void Dispatch()
        {
            if (_queue.Count > _idle && _threads < Max)
                AddThread();
            Monitor.PulseAll(_lock);
        }

        private void AddThread()
        {
            _threads++;
            new Thread(Work) { IsBackground = true, Name = "SmartThreadPool worker" }.Start();
        }

        private void Work()
        {
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (!_started || _queue.Count == 0)
                    {
                        _idle++;
                        Monitor.Wait(_lock);
                        _idle--;
                    }
                    action = _queue.Dequeue();
                }
                action();
            }
        }
    }

    internal class WorkItemsGroup : IWorkItemsGroup
    {
        private readonly SmartThreadPool _pool;
        private readonly int _concurrency;
        private readonly Queue<WorkItem> _waiting = new Queue<WorkItem>();
        private readonly object _lock = new object();
        private int _running;

        public WorkItemsGroup(SmartThreadPool pool, int concurrency)
        {
            _pool = pool;
            _concurrency = Math.Max(concurrency, 1);
        }

        public void Start()
        {
            lock (_lock) Pump();
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state)
        {
            var item = new WorkItem(callback, state);
            lock (_lock)
            {
                _waiting.Enqueue(item);
                Pump();
            }
            return item;
        }

        public void WaitForIdle()
        {
            lock (_lock)
                while (_waiting.Count > 0 || _running > 0)
                    Monitor.Wait(_lock);
        }

        // Called under _lock: hands items to the pool while fewer than the concurrency run.
        private void Pump()
        {
            while (_running < _concurrency && _waiting.Count > 0)
            {
                WorkItem item = _waiting.Dequeue();
                _running++;
                _pool.Enqueue(() =>
                {
                    item.Execute();
                    lock (_lock)
                    {
                        _running--;
                        Pump();
                        Monitor.PulseAll(_lock);
                    }
                });
            }
        }
    }
}
