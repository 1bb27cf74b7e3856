// Stand-in for the log book's control library (not to be had): columns, items and sub-items of
// EXamListView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace KaVo.DS.DigeXam.Controls.ListView
{
    public class EXamColumn
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// One cell. With a Timestamp set, Text is the format it is shown in ("d" = short date).
    /// </summary>
    public class EXamSubItem
    {
        private readonly EXamItem myOwner;
        private readonly int myIndex;
        private string myText = "";
        private DateTime? myTimestamp;

        internal EXamSubItem(EXamItem owner, int index)
        {
            myOwner = owner;
            myIndex = index;
        }

        public string Text
        {
            get { return myText; }
            set { myText = value ?? ""; myOwner.Show(myIndex, DisplayText); }
        }

        public DateTime? Timestamp
        {
            get { return myTimestamp; }
            set { myTimestamp = value; myOwner.Show(myIndex, DisplayText); }
        }

        internal string DisplayText
        {
            get { return myTimestamp.HasValue ? myTimestamp.Value.ToString(myText) : myText; }
        }
    }

    public class EXamSubItemCollection
    {
        private readonly EXamItem myOwner;
        private readonly List<EXamSubItem> mySubItems = new List<EXamSubItem>();

        internal EXamSubItemCollection(EXamItem owner)
        {
            myOwner = owner;
        }

        /// <summary>Cells exist for every index up to the one asked for.</summary>
        public EXamSubItem this[int index]
        {
            get
            {
                while (mySubItems.Count <= index)
                    mySubItems.Add(new EXamSubItem(myOwner, mySubItems.Count));
                return mySubItems[index];
            }
        }
    }

    public class EXamItem
    {
        internal EXamItem(string text)
        {
            ListItem = new ListViewItem { Tag = this };
            SubItems = new EXamSubItemCollection(this);
            SubItems[0].Text = text;
        }

        public EXamSubItemCollection SubItems { get; }
        public object Tag { get; set; }

        public bool Selected
        {
            get { return ListItem.Selected; }
            set { ListItem.Selected = value; }
        }

        internal ListViewItem ListItem { get; }

        internal void Show(int index, string text)
        {
            while (ListItem.SubItems.Count <= index)
                ListItem.SubItems.Add("");
            ListItem.SubItems[index].Text = text;
        }
    }

    public class EXamColumnCollection
    {
        private readonly EXamListView myOwner;

        internal EXamColumnCollection(EXamListView owner)
        {
            myOwner = owner;
        }

        public int Count
        {
            get { return myOwner.List.Columns.Count; }
        }

        public void Add(EXamColumn column)
        {
            myOwner.List.Columns.Add(column.Name, column.Text, 90);
        }
    }

    public class EXamItemCollection : IEnumerable<EXamItem>
    {
        private readonly EXamListView myOwner;
        private readonly List<EXamItem> myItems = new List<EXamItem>();

        internal EXamItemCollection(EXamListView owner)
        {
            myOwner = owner;
        }

        public int Count
        {
            get { return myItems.Count; }
        }

        public EXamItem this[int index]
        {
            get { return myItems[index]; }
        }

        public EXamItem Add(string text)
        {
            EXamItem item = new EXamItem(text);
            myItems.Add(item);
            myOwner.List.Items.Add(item.ListItem);
            myOwner.Recolor(myItems.Count - 1);
            return item;
        }

        public void Clear()
        {
            myItems.Clear();
            myOwner.List.Items.Clear();
        }

        public void ClearSelection()
        {
            myOwner.List.SelectedItems.Clear();
        }

        public int FindItemIndex(EXamItem item)
        {
            return myItems.IndexOf(item);
        }

        /// <summary>Shows the items in the given order, keeping selection and focus.</summary>
        internal void Reorder(List<EXamItem> items)
        {
            System.Windows.Forms.ListView list = myOwner.List;
            ListViewItem focused = list.FocusedItem;
            List<EXamItem> selected = items.FindAll(i => i.Selected);
            list.BeginUpdate();
            list.Items.Clear();
            myItems.Clear();
            myItems.AddRange(items);
            list.Items.AddRange(items.ConvertAll(i => i.ListItem).ToArray());
            selected.ForEach(i => i.Selected = true);
            list.FocusedItem = focused;
            myOwner.Recolor();
            list.EndUpdate();
        }

        public IEnumerator<EXamItem> GetEnumerator() => myItems.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
