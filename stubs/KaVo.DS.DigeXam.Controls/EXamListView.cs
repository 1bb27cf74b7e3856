// Stand-in for the log book's control library (not to be had): a details list that lists,
// selects and sorts its items through an inner WinForms ListView.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using KaVo.DS.DigeXam.Controls.EventArgs;
using KaVo.DS.DigeXam.Controls.ListView;

namespace KaVo.DS.DigeXam.Controls
{
    /// <summary>
    /// Items are kept here in display order; the inner list only shows them. A header click sorts
    /// by that column (again: reversed) when AutoSort is on.
    /// </summary>
    public class EXamListView : UserControl
    {
        private readonly System.Windows.Forms.ListView myList = new System.Windows.Forms.ListView();
        private bool mySortDescending;
        private bool myAlternatingColors;
        private Color myAlternateBackground = SystemColors.Window;

        public EXamListView()
        {
            Columns = new EXamColumnCollection(this);
            Items = new EXamItemCollection(this);
            myList.Dock = DockStyle.Fill;
            myList.View = View.Details;
            myList.HideSelection = false;
            myList.MultiSelect = false;
            myList.SelectedIndexChanged += (s, e) => ItemChangedEvent?.Invoke(this, new ChangedEventArgs());
            myList.ColumnClick += OnColumnClick;
            Controls.Add(myList);
        }

        public event ChangedEventHandler ItemChangedEvent;

        public EXamColumnCollection Columns { get; }
        public EXamItemCollection Items { get; }

        public IList<EXamItem> SelectedItems
        {
            get { return Items.Where(i => i.ListItem.Selected).ToList(); }
        }

        /// <summary>The item with the focus, else the first selected one.</summary>
        public EXamItem FocusedItem
        {
            get
            {
                ListViewItem focused = myList.FocusedItem ?? (myList.SelectedItems.Count > 0 ? myList.SelectedItems[0] : null);
                return focused == null ? null : (EXamItem)focused.Tag;
            }
            set { myList.FocusedItem = value?.ListItem; }
        }

        /// <summary>Column SortColumn sorts by; below 0 no sorting.</summary>
        public int SortIndex { get; set; }

        public bool AllowMultiselect
        {
            get { return myList.MultiSelect; }
            set { myList.MultiSelect = value; }
        }

        public bool FullRowSelect
        {
            get { return myList.FullRowSelect; }
            set { myList.FullRowSelect = value; }
        }

        public bool HeaderVisible
        {
            get { return myList.HeaderStyle != ColumnHeaderStyle.None; }
            set { myList.HeaderStyle = value ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None; }
        }

        public bool AlternatingColors
        {
            get { return myAlternatingColors; }
            set { myAlternatingColors = value; Recolor(); }
        }

        public Color AlternateBackground
        {
            get { return myAlternateBackground; }
            set { myAlternateBackground = value; Recolor(); }
        }

        public bool AllowColumnResize { get; set; }
        public bool AutoHeight { get; set; }
        public bool AutoSort { get; set; }
        public bool HeaderWordWrap { get; set; }
        public bool HotTracking { get; set; }
        public bool ItemWordWrap { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowFocusRect { get; set; }
        public bool TitleVisible { get; set; }
        public Color HeaderColor { get; set; }
        public Color HotTrackingColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color SelectionColor { get; set; }
        public Color SortedColumnColor { get; set; }
        public Color TitleColor { get; set; }
        public int BorderPadding { get; set; }
        public int HeaderHeight { get; set; }
        public int HotColumnIndex { get; set; }
        public int HotItemIndex { get; set; }
        public int ItemHeight { get; set; }
        public int MaxHeight { get; set; }
        public int TitleHeight { get; set; }

        /// <summary>
        /// Sorts the items by the SortIndex column: dates by their Timestamp, numbers by value,
        /// other text alphabetically; equal rows keep their order.
        /// </summary>
        public void SortColumn()
        {
            if (SortIndex < 0 || SortIndex >= Columns.Count)
                return;
            List<EXamItem> sorted = Items.OrderBy(i => i.SubItems[SortIndex], new SubItemComparer()).ToList();
            if (mySortDescending)
                sorted.Reverse();
            Items.Reorder(sorted);
        }

        protected override void OnBackColorChanged(System.EventArgs e)
        {
            base.OnBackColorChanged(e);
            myList.BackColor = BackColor;
            Recolor();
        }

        protected override void OnForeColorChanged(System.EventArgs e)
        {
            base.OnForeColorChanged(e);
            myList.ForeColor = ForeColor;
        }

        internal System.Windows.Forms.ListView List
        {
            get { return myList; }
        }

        internal void Recolor(int from = 0)
        {
            for (int i = from; i < myList.Items.Count; i++)
                myList.Items[i].BackColor = myAlternatingColors && i % 2 == 1 ? myAlternateBackground : BackColor;
        }

        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!AutoSort)
                return;
            mySortDescending = e.Column == SortIndex && !mySortDescending;
            SortIndex = e.Column;
            SortColumn();
        }

        private class SubItemComparer : IComparer<EXamSubItem>
        {
            public int Compare(EXamSubItem x, EXamSubItem y)
            {
                if (x.Timestamp.HasValue && y.Timestamp.HasValue)
                    return x.Timestamp.Value.CompareTo(y.Timestamp.Value);
                if (double.TryParse(x.Text, out double a) && double.TryParse(y.Text, out double b))
                    return a.CompareTo(b);
                return string.Compare(x.DisplayText, y.DisplayText, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
