using System;
using System.Collections.Generic;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.ComponentModel
{
    /// <summary>
    /// While any suspender is alive on the thread, work passed to ExecuteWhenRelease is queued and
    /// runs once, in order, when the outermost suspender is disposed. Suspension is thread-wide, not
    /// per target, so a selection list that suspends itself still groups its owner's refreshes.
    /// </summary>
    internal sealed class ObjectSuspender : IDisposable
    {
        #region Fields

        [ThreadStatic]
        private static int s_count;
        [ThreadStatic]
        private static List<KeyValuePair<object, Action>> s_queue;

        private bool m_disposed;

        #endregion

        #region Constructor

        public ObjectSuspender(object target)
        {
            Guard.ArgumentNotNull(target, nameof(target));

            s_count++;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the action now when nothing is suspended; otherwise queues it, unless the same
        /// target already waits with the same delegate.
        /// </summary>
        public static void ExecuteWhenRelease(object target, Action action)
        {
            if (s_count == 0)
            {
                action();
                return;
            }

            var request = new KeyValuePair<object, Action>(target, action);
            s_queue ??= new List<KeyValuePair<object, Action>>();
            if (!s_queue.Contains(request))
                s_queue.Add(request);
        }

        public void Dispose()
        {
            // A second Dispose must not release a suspender that belongs to someone else.
            if (m_disposed)
                return;

            m_disposed = true;
            if (--s_count > 0 || s_queue == null)
                return;

            var queue = s_queue;
            s_queue = null;
            foreach (var request in queue)
                request.Value();
        }

        #endregion
    }
}
