// The phone's main thread: it plays the part of Android's UI thread and its message loop for the app.
// One dedicated thread runs the callbacks posted to this SynchronizationContext one after another;
// it counts the async void operations that start on it, so the phone can tell when the app is idle.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace ralveTro.Device
{
    sealed class MainLoop : SynchronizationContext, IDisposable
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread;
        readonly List<Exception> errors = new List<Exception>();
        int pending;     // callbacks queued or running
        int operations;  // async void methods started and not yet completed
        long finished;   // callbacks run so far
        bool stopped;

        public MainLoop()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
            thread.Start();
        }

        public bool OnMainThread => Thread.CurrentThread == thread;

        public List<Exception> Errors { get { lock (gate) return new List<Exception>(errors); } }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped) Monitor.Wait(gate);
                    if (stopped) return;
                    item = queue.Dequeue();
                }
                try { item.Callback(item.State); }
                catch (Exception e) { Report(e); }
                finally { lock (gate) { pending--; finished++; Monitor.PulseAll(gate); } }
            }
        }

        // An exception that escaped a callback (an async void handler that did not catch its own, an event handler…):
        // Android would crash the app; the phone writes it down and goes on.
        public void Report(Exception e)
        {
            lock (gate) errors.Add(e);
            Console.Error.WriteLine("[phone] exception on the main thread: " + e);
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state);

        bool Enqueue(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                if (stopped) return false;
                queue.Enqueue((d, state));
                pending++;
                Monitor.PulseAll(gate);
                return true;
            }
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; }, Timeout.InfiniteTimeSpan);

        // Runs f on the main thread and returns its result; its exception is rethrown to the caller.
        public T Invoke<T>(Func<T> f, TimeSpan timeout)
        {
            if (OnMainThread) return f();
            T result = default;
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();   // not disposed: a late callback may still set it
            {
                if (!Enqueue(_ =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null)) throw new ObjectDisposedException("phone", "the phone is switched off");
                if (!done.Wait(timeout)) throw new TimeoutException("the phone's main thread is busy");
            }
            error?.Throw();
            return result;
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted()
        {
            lock (gate) operations++;
        }

        public override void OperationCompleted()
        {
            lock (gate) { operations--; Monitor.PulseAll(gate); }
        }

        // Idle: nothing queued or running, and no async operation running unless a dialog is waiting for the user.
        // The state must hold for the settle time with no callback run in between. False on timeout.
        public bool WaitIdle(Func<bool> dialogOpen, TimeSpan timeout, TimeSpan settle)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                long seen;
                lock (gate)
                {
                    while (!(stopped || pending == 0 && (operations <= 0 || dialogOpen())))
                    {
                        var left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero) return false;
                        Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(20) ? left : TimeSpan.FromMilliseconds(20));
                    }
                    if (stopped) return true;
                    seen = finished;
                }
                Thread.Sleep(settle);
                lock (gate)
                    if (pending == 0 && finished == seen && (operations <= 0 || dialogOpen())) return true;
            }
        }

        public void Dispose()
        {
            lock (gate)
            {
                stopped = true;
                queue.Clear();
                Monitor.PulseAll(gate);
            }
            if (!OnMainThread) thread.Join(TimeSpan.FromSeconds(2));
        }
    }
}
