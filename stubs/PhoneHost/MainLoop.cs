// The phone stand-in: the phone's main (UI) thread, one loop that runs posted work in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneHost
{
    /// <summary>
    /// A dedicated thread with this object as its SynchronizationContext, so awaits in the app's
    /// code come back to it as on a phone. It also keeps the timers and tells how long it has been idle.
    /// </summary>
    internal sealed class MainLoop : SynchronizationContext, IDisposable
    {
        private readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        private readonly HashSet<Timer> timers = new HashSet<Timer>();
        private readonly object gate = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Thread thread;
        private bool stopped;
        private bool running;
        private long lastActivity;
        private int operations;

        public MainLoop()
        {
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "phone main thread";
            thread.Start();
        }

        /// <summary>
        /// Called on the loop with any exception that escapes a piece of posted work.
        /// </summary>
        public Action<Exception> Error { get; set; }

        /// <summary>
        /// Called on the loop after every piece of posted work.
        /// </summary>
        public Action AfterWork { get; set; }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        /// <summary>
        /// Async void methods of the app that have started on this loop and not finished.
        /// </summary>
        public int Operations
        {
            get { return Volatile.Read(ref operations); }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                if (stopped)
                {
                    return;
                }
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                lastActivity = clock.ElapsedMilliseconds;
                Monitor.Pulse(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Invoke(() =>
            {
                d(state);
                return true;
            });
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Post(Action action)
        {
            Post(state => action(), null);
        }

        /// <summary>
        /// How long Invoke waits for the loop before it gives up: a main thread blocked that long is
        /// what Android reports as "app isn't responding".
        /// </summary>
        public int InvokeTimeout { get; set; } = 60000;

        /// <summary>
        /// Runs func on the loop and waits for it; its exception is thrown here, not on the loop.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            var done = new ManualResetEventSlim();
            T result = default(T);
            Exception error = null;
            lock (gate)
            {
                if (stopped)
                {
                    throw new ObjectDisposedException("phone", "The phone has been switched off.");
                }
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(state =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null));
                lastActivity = clock.ElapsedMilliseconds;
                Monitor.Pulse(gate);
            }
            var waited = Stopwatch.StartNew();
            while (!done.Wait(100))
            {
                lock (gate)
                {
                    if (stopped)
                    {
                        throw new ObjectDisposedException("phone", "The phone was switched off while it worked.");
                    }
                }
                if (waited.ElapsedMilliseconds > InvokeTimeout)
                {
                    throw new TimeoutException("The app isn't responding: its main thread has been busy for " + InvokeTimeout / 1000 + " s.");
                }
            }
            if (error != null)
            {
                throw new PhoneException(error);
            }
            return result;
        }

        /// <summary>
        /// Milliseconds since the loop last ran or received work; -1 while work is waiting or running.
        /// </summary>
        public long IdleFor()
        {
            lock (gate)
            {
                if (running || queue.Count > 0)
                {
                    return -1;
                }
                return clock.ElapsedMilliseconds - lastActivity;
            }
        }

        /// <summary>
        /// Device.StartTimer: calls callback on the loop every interval while it answers true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(state => Post(() =>
            {
                bool again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    lock (gate)
                    {
                        if (again && !stopped)
                        {
                            timer.Change(interval, Timeout.InfiniteTimeSpan);
                        }
                        else
                        {
                            timers.Remove(timer);
                            timer.Dispose();
                        }
                    }
                }
            }));
            lock (gate)
            {
                if (stopped)
                {
                    timer.Dispose();
                    return;
                }
                timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (stopped)
                {
                    return;
                }
                stopped = true;
                queue.Clear();
                foreach (var timer in timers)
                {
                    timer.Dispose();
                }
                timers.Clear();
                Monitor.PulseAll(gate);
            }
            if (!IsMainThread)
            {
                thread.Join(5000);
            }
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> work;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(gate);
                    }
                    if (stopped)
                    {
                        return;
                    }
                    work = queue.Dequeue();
                    running = true;
                }
                try
                {
                    work.Key(work.Value);
                }
                catch (Exception e)
                {
                    Report(e);
                }
                try
                {
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    Report(e);
                }
                lock (gate)
                {
                    running = false;
                    lastActivity = clock.ElapsedMilliseconds;
                }
            }
        }

        private void Report(Exception e)
        {
            try
            {
                Error?.Invoke(e);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// An exception from the app's code, carried from the phone's main thread to the caller.
    /// </summary>
    public sealed class PhoneException : Exception
    {
        public PhoneException(Exception inner)
            : base(inner.GetType().Name + ": " + inner.Message, inner)
        {
        }
    }
}
