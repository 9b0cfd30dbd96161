// Stand-in for Infragistics (NetAdvantage WinForms): UltraDataSource of
// Infragistics.Win.UltraWinDataSource, an in-memory table (typed columns, rows with a tag) that tells
// the grid bound to it about every change. A cell never set holds its column's DefaultValue, or
// DBNull.Value when the column has none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataColumn
    {
        private object defaultValue = DBNull.Value;

        internal UltraDataColumn(string key, Type dataType)
        {
            Key = key;
            DataType = dataType;
        }

        public string Key { get; }
        public Type DataType { get; }
        public object DefaultValue { get { return defaultValue; } set { defaultValue = value; } }
    }

    public class UltraDataColumnsCollection : IEnumerable
    {
        private readonly List<UltraDataColumn> columns = new List<UltraDataColumn>();

        public int Count { get { return columns.Count; } }
        public UltraDataColumn this[int index] { get { return columns[index]; } }

        public UltraDataColumn Add(string key, Type dataType)
        {
            UltraDataColumn column = new UltraDataColumn(key, dataType);
            columns.Add(column);
            return column;
        }

        internal int IndexOf(string key)
        {
            int index = columns.FindIndex(c => c.Key == key);
            if (index < 0)
                throw new ArgumentException("No column " + key);
            return index;
        }

        public IEnumerator GetEnumerator() { return columns.GetEnumerator(); }
    }

    public class UltraDataBand
    {
        private readonly UltraDataColumnsCollection columns = new UltraDataColumnsCollection();
        public UltraDataColumnsCollection Columns { get { return columns; } }
    }

    /// <summary>A row: one value per column, and a tag of the caller's own.</summary>
    public class UltraDataRow
    {
        private readonly UltraDataSource owner;
        internal readonly List<object> Values = new List<object>();

        internal UltraDataRow(UltraDataSource owner)
        {
            this.owner = owner;
            foreach (UltraDataColumn column in owner.Band.Columns)
                Values.Add(column.DefaultValue);
        }

        public int Index { get { return owner.Rows.IndexOf(this); } }
        public object Tag { get; set; }

        public object this[int index]
        {
            get { return Values[index]; }
            set
            {
                Values[index] = value;
                owner.OnCellChanged(this, index);
            }
        }

        public object this[string key]
        {
            get { return this[owner.Band.Columns.IndexOf(key)]; }
            set { this[owner.Band.Columns.IndexOf(key)] = value; }
        }

        public void SetCellValue(string key, object value)
        {
            this[key] = value;
        }
    }

    public class UltraDataRowsCollection : IEnumerable
    {
        private readonly UltraDataSource owner;
        private readonly List<UltraDataRow> rows = new List<UltraDataRow>();

        internal UltraDataRowsCollection(UltraDataSource owner)
        {
            this.owner = owner;
        }

        public int Count { get { return rows.Count; } }
        public UltraDataRow this[int index] { get { return rows[index]; } }
        internal int IndexOf(UltraDataRow row) { return rows.IndexOf(row); }

        public UltraDataRow Add()
        {
            UltraDataRow row = new UltraDataRow(owner);
            rows.Add(row);
            owner.OnChanged(ListChangedType.ItemAdded, rows.Count - 1);
            return row;
        }

        public void RemoveAt(int index)
        {
            rows.RemoveAt(index);
            owner.OnChanged(ListChangedType.ItemDeleted, index);
        }

        public void Remove(UltraDataRow row)
        {
            int index = rows.IndexOf(row);
            if (index >= 0)
                RemoveAt(index);
        }

        public void Clear()
        {
            rows.Clear();
            owner.OnChanged(ListChangedType.Reset, -1);
        }

        public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
    }

    /// <summary>The data of a grid; raises <see cref="ListChanged"/> for added, removed and changed rows.</summary>
    public class UltraDataSource : Component
    {
        private readonly UltraDataBand band = new UltraDataBand();
        private readonly UltraDataRowsCollection rows;

        public UltraDataSource()
        {
            rows = new UltraDataRowsCollection(this);
        }

        public UltraDataSource(IContainer container) : this()
        {
            container.Add(this);
        }

        public UltraDataBand Band { get { return band; } }
        public UltraDataRowsCollection Rows { get { return rows; } }
        /// <summary>
        /// In this stub AllowDelete is only stored and row removal never reads it, unlike
        /// Infragistics, where it tells bound controls whether rows may be deleted.
        /// </summary>
        public bool AllowDelete { get; set; }

        /// <summary>Raised after a row was added (new index), removed (old index), or all rows were cleared (Reset).</summary>
        internal event ListChangedEventHandler ListChanged;
        /// <summary>Raised after a cell's value was set (row index, column index).</summary>
        internal event Action<int, int> CellChanged;

        internal void OnChanged(ListChangedType type, int index)
        {
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(type, index));
        }

        internal void OnCellChanged(UltraDataRow row, int column)
        {
            if (CellChanged != null)
                CellChanged(row.Index, column);
        }
    }
}
