/*
 * Checks ObjectSuspender: while a suspender is active, ExecuteWhenRelease queues the action until
 * the outermost suspender is disposed and drops a request equal to one already queued; with no
 * suspender the action runs at once.
 */
using System;
using System.Collections.Generic;
using FenraNix.WinSchedulers.ComponentModel;
using Xunit;

namespace FenraNix.WinSchedulers.Tests
{
    public class ObjectSuspenderTests
    {
        private readonly object m_grid = new object();
        private readonly List<string> m_log = new List<string>();

        private void Refresh() => m_log.Add("refresh");

        [Fact]
        public void NestedSuspendersRunAQueuedRefreshOnceAfterTheOutermost()
        {
            using (new ObjectSuspender(m_grid))
            {
                // The inner suspender is for another object, so disposing it leaves m_grid's
                // request queued.
                using (new ObjectSuspender(new object()))
                    ObjectSuspender.ExecuteWhenRelease(m_grid, Refresh);

                Assert.Empty(m_log);
                ObjectSuspender.ExecuteWhenRelease(m_grid, Refresh);
            }

            Assert.Equal(new[] { "refresh" }, m_log);
        }

        [Fact]
        public void OnlyEqualRequestsCollapse()
        {
            var other = new object();
            using (new ObjectSuspender(m_grid))
            {
                ObjectSuspender.ExecuteWhenRelease(m_grid, Refresh);
                // A different object, or a different delegate as below, makes a distinct request;
                // only the repeat at the end is dropped.
                ObjectSuspender.ExecuteWhenRelease(other, Refresh);
                ObjectSuspender.ExecuteWhenRelease(m_grid, () => m_log.Add("other action"));
                ObjectSuspender.ExecuteWhenRelease(m_grid, Refresh);
            }

            Assert.Equal(new[] { "refresh", "refresh", "other action" }, m_log);
        }

        [Fact]
        public void WithoutSuspenderTheActionRunsAtOnce()
        {
            var suspender = new ObjectSuspender(m_grid);
            suspender.Dispose();
            // A second Dispose is tolerated and leaves m_grid unsuspended.
            suspender.Dispose();

            ObjectSuspender.ExecuteWhenRelease(m_grid, Refresh);

            Assert.Single(m_log);
        }
    }
}
