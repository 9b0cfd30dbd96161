// Stand-in for Infragistics (NetAdvantage WinForms): value lists, the items that combo editors,
// option sets and grid cells offer. An item pairs a data value with the text shown for it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win
{
    /// <summary>A list of values to choose from.</summary>
    public interface IValueList
    {
        ValueListItemsCollection ValueListItems { get; }
    }

    /// <summary>A data value and the text shown for it.</summary>
    public class ValueListItem
    {
        private string displayText;
        internal ValueListItemsCollection Owner;

        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            this.displayText = displayText;
        }

        public object DataValue { get; set; }

        /// <summary>The text shown; the data value's text when none was set.</summary>
        public string DisplayText
        {
            get { return displayText ?? (DataValue != null ? DataValue.ToString() : string.Empty); }
            set
            {
                displayText = value;
                if (Owner != null)
                    Owner.OnChanged();
            }
        }

        private Appearance appearance;
        public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    /// <summary>The items of a value list; tells its control when they change.</summary>
    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        private readonly List<ValueListItem> items = new List<ValueListItem>();

        /// <summary>Raised after items were added, removed or renamed.</summary>
        internal event EventHandler Changed;

        public int Count { get { return items.Count; } }
        public ValueListItem this[int index] { get { return items[index]; } }

        public ValueListItem Add(ValueListItem item)
        {
            item.Owner = this;
            items.Add(item);
            OnChanged();
            return item;
        }

        public ValueListItem Add(object dataValue)
        {
            return Add(new ValueListItem(dataValue, null));
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            return Add(new ValueListItem(dataValue, displayText));
        }

        public void AddRange(ValueListItem[] range)
        {
            foreach (ValueListItem item in range)
            {
                item.Owner = this;
                items.Add(item);
            }
            OnChanged();
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        public int IndexOf(ValueListItem item)
        {
            return items.IndexOf(item);
        }

        /// <summary>The index of the first item whose data value equals <paramref name="dataValue"/>, or -1.</summary>
        internal int IndexOfDataValue(object dataValue)
        {
            return items.FindIndex(i => Equals(i.DataValue, dataValue));
        }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public IEnumerator<ValueListItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>A named list of values, as grid cells offer them in their drop-down.</summary>
    public class ValueList : IValueList
    {
        private readonly ValueListItemsCollection valueListItems = new ValueListItemsCollection();
        private Appearance appearance;

        public ValueListItemsCollection ValueListItems { get { return valueListItems; } }
        public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } }
        public DropDownListAlignment DropDownListAlignment { get; set; }

        /// <summary>The first item whose data value equals <paramref name="dataValue"/>, or null.</summary>
        public ValueListItem FindByDataValue(object dataValue)
        {
            int index = valueListItems.IndexOfDataValue(dataValue);
            return index < 0 ? null : valueListItems[index];
        }
    }
}
