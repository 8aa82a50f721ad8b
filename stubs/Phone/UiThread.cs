// Part of the phone stand-in (stubs/Phone): the platform's UI thread. One thread pumps a queue; the
// dispatcher, its timers and the animation ticker post to it, and it counts the work still under
// way (async void methods, timers, animations) so that the phone knows when the app is idle.
using System.Collections.Concurrent;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;

namespace Phone;

public sealed class UiThread : SynchronizationContext, IDisposable
{
    private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
    private readonly Thread thread;
    private int asyncOperations;
    private int pendingTimers;
    private long lastWork = Environment.TickCount64;

    public UiThread()
    {
        thread = new Thread(Run) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public Action<Exception> OnError { get; set; }

    public bool IsCurrent => Thread.CurrentThread == thread;

    public UiTicker Ticker { get; } = new();

    private void Run()
    {
        SetSynchronizationContext(this);
        foreach (var (callback, state) in queue.GetConsumingEnumerable())
        {
            try
            {
                callback(state);
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
            Volatile.Write(ref lastWork, Environment.TickCount64);
        }
    }

    public override void Post(SendOrPostCallback d, object state)
    {
        if (!queue.IsAddingCompleted)
            queue.Add((d, state));
    }

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsCurrent)
            d(state);
        else
            Invoke(() => d(state)).GetAwaiter().GetResult();
    }

    public override void OperationStarted() => Interlocked.Increment(ref asyncOperations);

    public override void OperationCompleted() => Interlocked.Decrement(ref asyncOperations);

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>
    /// Runs an action on the UI thread and hands back its end.
    /// </summary>
    public Task Invoke(Action action)
    {
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ =>
        {
            try
            {
                action();
                done.SetResult();
            }
            catch (Exception e)
            {
                done.SetException(e);
            }
        }, null);
        return done.Task;
    }

    public T Invoke<T>(Func<T> func)
    {
        T result = default;
        Invoke(() => { result = func(); }).Wait(TimeSpan.FromSeconds(30));
        return result;
    }

    internal void Delay(TimeSpan delay, Action action)
    {
        Interlocked.Increment(ref pendingTimers);
        Task.Delay(delay).ContinueWith(_ => Post(_ =>
        {
            Interlocked.Decrement(ref pendingTimers);
            action();
        }, null));
    }

    /// <summary>
    /// Waits until the app has nothing left to do on its own: the queue is empty and has been for
    /// a while, no timer or animation runs, and no async method is under way unless the user is
    /// asked something. Gives up after the timeout.
    /// </summary>
    public bool WaitIdle(Func<bool> waitingForUser, TimeSpan timeout, int quietMs = 400)
    {
        var end = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < end)
        {
            Thread.Sleep(20);
            bool quiet = queue.Count == 0 && Environment.TickCount64 - Volatile.Read(ref lastWork) >= quietMs;
            if (quiet && pendingTimers == 0 && !Ticker.IsRunning && (asyncOperations <= 0 || waitingForUser()))
                return true;
        }
        return false;
    }

    public void Dispose()
    {
        Ticker.Stop();
        queue.CompleteAdding();
    }

    /// <summary>
    /// The animation ticker of the screen: fires on the UI thread at its frame rate.
    /// </summary>
    public sealed class UiTicker : Ticker
    {
        private Timer timer;

        internal UiThread Thread { get; set; }

        public override bool IsRunning => timer != null;

        public override void Start()
        {
            timer ??= new Timer(_ => Thread.Post(_ => { if (timer != null) Fire?.Invoke(); }, null), null, 0, 1000 / MaxFps);
        }

        public override void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/// <summary>
/// The dispatcher of the UI thread, for every thread.
/// </summary>
public sealed class UiDispatcher(UiThread ui) : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => !ui.IsCurrent;

    public bool Dispatch(Action action)
    {
        ui.Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        ui.Delay(delay, action);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(ui);

    public IDispatcher GetForCurrentThread() => this;

    private sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        private int generation;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            IsRunning = true;
            Schedule(++generation);
        }

        public void Stop()
        {
            IsRunning = false;
            generation++;
        }

        private void Schedule(int current) => ui.Delay(Interval, () =>
        {
            if (current != generation || !IsRunning)
                return;
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRepeating && current == generation)
                Schedule(current);
            else
                IsRunning = false;
        });
    }
}
