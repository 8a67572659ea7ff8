using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    /// <summary>
    /// Under Mono every Windows Forms synchronization context posts to the thread that first used
    /// Windows Forms in the process, which need not be the test's, so tests make forms without one.
    /// </summary>
    internal static class WinForms
    {
        /// <summary>
        /// Makes forms with no context: their broker handlers run at once on the publishing thread.
        /// </summary>
        internal static T WithoutContext<T>(Func<T> create)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                return create();
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = true;
            }
        }

        internal static T Find<T>(Control parent, string name) => (T)(object)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Handles this thread's Windows messages and timers, and what was posted to it when it is a
        /// <see cref="UiThread"/>, until done() holds or the time is up; says whether done() held.
        /// </summary>
        internal static bool Pump(int milliseconds, Func<bool> done = null)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                (SynchronizationContext.Current as UiThread)?.RunPosted();
                Application.DoEvents();
                if (done?.Invoke() == true)
                {
                    return true;
                }
                if (watch.ElapsedMilliseconds >= milliseconds)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Makes the test thread the program's UI thread: what the broker and the awaits post there
        /// runs when the test pumps, as under Application.Run.
        /// </summary>
        internal sealed class UiThread : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback Callback, object State)> mPosted = new();

            public override void Post(SendOrPostCallback d, object state) => mPosted.Enqueue((d, state));

            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted()
            {
                while (mPosted.TryDequeue(out var posted))
                {
                    posted.Callback(posted.State);
                }
            }
        }
    }
}
