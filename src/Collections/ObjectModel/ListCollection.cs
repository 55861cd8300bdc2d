using System.Collections.ObjectModel;

namespace FenraNix.Collections.ObjectModel;

/// <summary>
/// List that tells its subclass after every change (insert, set, remove, clear).
/// </summary>
internal abstract class ListCollection<T> : Collection<T>
{
    protected abstract void OnCollectionChanged();

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        OnCollectionChanged();
    }
    protected override void SetItem(int index, T item)
    {
        base.SetItem(index, item);
        OnCollectionChanged();
    }
    protected override void RemoveItem(int index)
    {
        base.RemoveItem(index);
        OnCollectionChanged();
    }
    protected override void ClearItems()
    {
        // An empty list does not change, just as removing a missing item does not.
        if (Count == 0)
            return;

        base.ClearItems();
        OnCollectionChanged();
    }
}
