/*
 * Checks that ListCollection calls OnCollectionChanged once per effective change, after the change
 * is applied.
 */
using FenraNix.Collections.ObjectModel;
using Xunit;

namespace FenraNix.WinSchedulers.Tests
{
    public class ListCollectionTests
    {
        private class CountingCollection : ListCollection<string>
        {
            public int Changes;
            public int CountAtLastChange = -1;

            protected override void OnCollectionChanged()
            {
                Changes++;
                // Recording Count here shows whether the hook sees the updated list.
                CountAtLastChange = Count;
            }
        }

        [Fact]
        public void OnCollectionChangedFollowsEachChange()
        {
            var list = new CountingCollection { "a", "b" };
            Assert.Equal(2, list.Changes);
            Assert.Equal(2, list.CountAtLastChange);

            // Replacing by index and removing each count once: 2 + 2 = 4, leaving one item.
            list[0] = "c";
            list.Remove("b");
            Assert.Equal(4, list.Changes);
            Assert.Equal(1, list.CountAtLastChange);

            list.Clear();
            Assert.Equal(5, list.Changes);
            Assert.Equal(0, list.CountAtLastChange);

            // Removing a missing item and clearing an empty list change nothing, so no call
            // follows.
            list.Remove("missing");
            list.Clear();
            Assert.Equal(5, list.Changes);
        }
    }
}
