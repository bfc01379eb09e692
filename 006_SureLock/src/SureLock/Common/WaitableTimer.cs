/*
 * Wraps a kernel waitable timer: once started, it waits on a thread-pool thread for the timer
 * handle to be signalled and then raises the registered elapsed handlers. Start creates the named
 * handle on first use, queues WaitForTimer with this instance as state, and then calls two
 * NativeMethods routines. WaitForTimer arms the handle with Interval, blocks until the handle
 * fires, and hands off to OnTimerElapsed, which calls Stop before it invokes the handlers.
 * Handlers are added and removed without locks, and they run on the pool thread, not on the thread
 * that called Start.
 */
using System;
using System.Runtime.InteropServices;
using Utility;

public sealed partial class WaitableTimer
{
    /// <summary>
    /// Combined multicast delegate, null when there are no handlers. It is only replaced by
    /// compare-exchange, so concurrent Add and Remove calls never lose an update.
    /// </summary>
    private System.EventHandler elapsedHandler = null;
    private double interval;
    /// <summary>
    /// Shared object that OnTimerElapsed and OnTimerCompleted read their handlers from.
    /// </summary>
    private static WaitableTimer instance;
    public delegate void WaitableTimerCallback(System.IntPtr argument, uint timerLowValue, uint timerHighValue);
    [DllImport("kernel32.dll", EntryPoint = "CreateWaitableTimer")]
    public static extern System.IntPtr CreateWaitableTimer(System.IntPtr timerAttributes, bool manualReset, string name);
    [DllImport("kernel32.dll", EntryPoint = "SetWaitableTimer")]
    public static extern bool SetWaitableTimer(System.IntPtr timer, [In] ref long dueTime, int period, WaitableTimerCallback completionRoutine, System.IntPtr completionArgument, bool resume);
    [DllImport("kernel32", EntryPoint = "CloseHandle", ExactSpelling = true, SetLastError = true)]
    public static extern int CloseHandle(System.IntPtr handle);
    [DllImport("kernel32.dll", EntryPoint = "CancelWaitableTimer")]
    public static extern bool CancelWaitableTimer(System.IntPtr timer);
    [DllImport("kernel32", EntryPoint = "SleepEx", ExactSpelling = true, SetLastError = true)]
    public static extern uint SleepEx(uint milliseconds, bool alertable);
    private IntPtr timerHandle = IntPtr.Zero;
    private string timerName = StringTable.rq(-586881010);
    public WaitableTimer()
    {
    }

    /// <summary>
    /// Retries until the exchange finds the field unchanged since it was read; if another thread
    /// swapped in a new delegate meanwhile, the combine is redone on that newer value.
    /// </summary>
    public void AddElapsedHandler(System.EventHandler handler)
    {
        System.EventHandler oldHandler;
        System.EventHandler assumed;
        do
        {
            oldHandler = this.elapsedHandler;
            assumed = (System.EventHandler)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.elapsedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Same retry loop as AddElapsedHandler. Removing a handler that is not present leaves the list
    /// unchanged, and removing the last one sets the field to null.
    /// </summary>
    public void RemoveElapsedHandler(System.EventHandler handler)
    {
        System.EventHandler oldHandler;
        System.EventHandler assumed;
        do
        {
            oldHandler = this.elapsedHandler;
            assumed = (System.EventHandler)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.elapsedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// WaitForTimer truncates this to a whole long before arming the handle, so 1500.9 is passed as
    /// 1500; a value below 1 becomes 0, which stops instead of waiting.
    /// </summary>
    public double Interval
    {
        get
        {
            return this.interval;
        }

        set
        {
            this.interval = value;
        }
    }

    /// <summary>
    /// Creates the object on the first call; every later call returns that same object.
    /// </summary>
    public static WaitableTimer GetInstance()
    {
        if (null == instance)
        {
            instance = new WaitableTimer();
        }
        return instance;
    }

    public void Start()
    {
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586880998));
        // The handle is created only once, with manual reset, and later Start calls reuse it.
        if (IntPtr.Zero == this.timerHandle)
        {
            this.timerHandle = CreateWaitableTimer(IntPtr.Zero, true, this.timerName);
        }
        // The wait runs on a pool thread, so Start returns before the timer fires.
        System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(WaitForTimer), this);
        NativeMethods.dtf(true, false);
        NativeMethods.SetSystemRequired(true);
    }

    private static void WaitForTimer(object state)
    {
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586880976));
        System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
        // Logs the name of the method one frame up the stack, which is the caller of WaitForTimer
        // on the pool thread.
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586880937) + stackTrace.GetFrame(1).GetMethod().Name);
        try
        {
            WaitableTimer timer = (WaitableTimer)state;
            if (null == timer)
            {
                Utility.Logger.Logger.LogMessage(StringTable.rq(-586880902));
            }
            long dueTime = (long)timer.Interval;
            if (0 != dueTime)
            {
                Utility.Logger.Logger.LogMessage(StringTable.rq(-586880866));
                if (IntPtr.Zero != timer.timerHandle)
                {
                    Utility.Logger.Logger.LogMessage(StringTable.rq(-586880855));
                    bool result = NativeMethods.dta(timer.timerHandle, ref dueTime, 0, IntPtr.Zero, IntPtr.Zero, true);
                    // The arming result is only logged; a false result does not skip the wait
                    // below.
                    Utility.Logger.Logger.LogMessage(StringTable.rq(-586880821) + result.ToString());
                    Utility.Logger.Logger.LogMessage(StringTable.rq(-586880803));
                    System.Threading.EventWaitHandle waitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
                    try
                    {
                        // Swaps the event's own handle for one that wraps the timer handle, so
                        // WaitOne blocks until the timer itself is signalled.
                        waitHandle.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(timer.timerHandle, true);
                        waitHandle.WaitOne();
                    }
                    finally
                    {
                        waitHandle.Dispose();
                    }
                    // Reached only after the wait returns. An exception anywhere above is logged
                    // and skips the handlers.
                    OnTimerElapsed();
                }
            }
            else
            {
                // A zero due time ends the run through Stop, and no handler is invoked.
                timer.Stop();
            }
        }
        catch (System.Exception e)
        {
            Utility.Logger.Logger.LogException(e);
        }
        finally
        {
            Utility.Logger.Logger.LogMessage(StringTable.rq(-586880793));
        }
    }

    /// <summary>
    /// Uses GetInstance rather than the timer that was waited on, so a timer built with the public
    /// constructor raises the shared object's handlers. Stop runs first; each handler then gets the
    /// shared object as sender and null as args.
    /// </summary>
    private static void OnTimerElapsed()
    {
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586879222));
        WaitableTimer.GetInstance().Stop();
        if (null != WaitableTimer.GetInstance().elapsedHandler)
        {
            WaitableTimer.GetInstance().elapsedHandler(WaitableTimer.GetInstance(), null);
        }
        Utility.Logger.Logger.LogMessage(StringTable.rq(-586879186));
    }

    /// <summary>
    /// Same Stop-then-raise sequence as OnTimerElapsed, shaped to match WaitableTimerCallback; its
    /// three arguments are ignored.
    /// </summary>
    private static void OnTimerCompleted(System.IntPtr argument, uint timerLowValue, uint timerHighValue)
    {
        WaitableTimer.GetInstance().Stop();
        if (null != WaitableTimer.GetInstance().elapsedHandler)
        {
            WaitableTimer.GetInstance().elapsedHandler(WaitableTimer.GetInstance(), null);
        }
    }
}
