using System;
using System.Threading;

namespace PrileTor.ICRUDS
{
    /// <summary>
    /// Opens and closes WCF hosts and channel factories on a thread of their own. Mono's net.tcp
    /// transaction support leaves a transaction scope on the thread that opens one, and database
    /// work on that thread would then enlist in it.
    /// </summary>
    public static class CommunicationThread
    {
        /// <summary>
        /// Runs the action on a new thread and waits for it; its exception is thrown here.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw error;
            }
        }
    }
}
