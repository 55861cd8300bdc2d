using FenraNix.Collections.ObjectModel;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// One of the grid's four header lists: sections added here take the list's orientation and
    /// are attached to the grid; removed ones are detached.
    /// </summary>
    internal class GridViewHeaderSectionCollection : ListCollection<GridViewHeaderSection>
    {
        #region Fields

        private readonly GridViewControl m_owner;
        private readonly Orientation m_orientation;

        #endregion

        #region Constructor

        public GridViewHeaderSectionCollection(GridViewControl owner, Orientation orientation)
        {
            m_owner = owner;
            m_orientation = orientation;
        }

        #endregion

        #region Overrides

        protected override void InsertItem(int index, GridViewHeaderSection item)
        {
            // Validated before it is stored, so a section of another grid leaves the list as it was.
            m_owner.ValidateElement(item);
            item.Orientation = m_orientation;
            item.GridView = m_owner;
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, GridViewHeaderSection item)
        {
            m_owner.ValidateElement(item);
            this[index].GridView = null;
            item.Orientation = m_orientation;
            item.GridView = m_owner;
            base.SetItem(index, item);
        }
        protected override void RemoveItem(int index)
        {
            this[index].GridView = null;
            base.RemoveItem(index);
        }
        protected override void ClearItems()
        {
            foreach (var section in this)
                section.GridView = null;
            base.ClearItems();
        }
        protected override void OnCollectionChanged()
        {
            m_owner.OnSectionsChanged();
        }

        #endregion
    }
}
