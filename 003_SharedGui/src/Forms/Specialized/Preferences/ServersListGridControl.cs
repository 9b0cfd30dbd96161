/*
 * A grid that shows a list of servers, with one row per server holding its address and name, and
 * tracks which one is selected. The Servers setter rebuilds all rows. Add and remove keep the list
 * and the rows in step, so row index N always matches list item N, and SelectedIndex and
 * SelectedServer rely on that. The index is updated in OnAfterSelectChange from the grid's current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;

namespace Dravelin.SharedGui.Forms.Specialized.Preferences {
    /// <summary>
    /// Компонент списка серверов
    /// </summary>
    public class ServersListGridControl : InvGrid
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        public ServersListGridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Делегат, срабатывающий при добавлении нового сервера.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public delegate void ServerAddedEventHandler(object sender);

        /// <summary>
        /// Событие, срабатывающие при добавлении нового сервера.
        /// </summary>
        public event ServerAddedEventHandler ServerAdded;

        protected override void InitDataSource()
        {
            base.InitDataSource();
            // The column keys are translated strings, so the headers show localized names. The
            // address column is added first and the name column second, which is the cell order
            // UpdateSelectedRow writes to.
            KeyServerName = Translator.GetString(GetType(), "keyName");
            KeyServerAddress = Translator.GetString(GetType(), "keyAddress");

            var ds = new UltraDataSource();
            ds.Band.Columns.Add(KeyServerAddress, typeof(String));
            ds.Band.Columns.Add(KeyServerName, typeof(String));

            DataSource = ds;
        }

        protected override void OnAfterSelectChange(AfterSelectChangeEventArgs e)
        {
            RowEnumerator rows = Selected.Rows.GetEnumerator();
            var idx = -1;
            if (rows.MoveNext())
            {
                // Only the first selected row is used when several are selected.
                idx = rows.Current.Index;
            }
            if (idx >= 0 && idx < servers.Count)
            {
                selectedIndex = idx;
            }
            else
            {
                // An index outside the list keeps the previous selection unless the grid has no
                // rows, in which case the selection is reset to none.
                if (Rows.Count == 0)
                {
                    selectedIndex = -1;
                }
            }

            base.OnAfterSelectChange(e);
        }

        /// <summary>
        /// -1 means no server is selected; any other value is a position in servers.
        /// </summary>
        private int selectedIndex = -1;
        private string KeyServerName;
        private string KeyServerAddress;
        private List<ServerInfo> servers;


        /// <summary>
        /// Устанавливает или возвращает список серверов
        /// </summary>
        public List<ServerInfo> Servers
        {
            set
            {
                // The caller's list is kept by reference, so AddServer and RemoveSelectedServer
                // also change that list.
                servers = value;
                InitGrid();
            }
            get { return servers; }
        }

        /// <summary>
        /// Возвращает индекс сервера в списке серверов, выделенной мышью
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
        }

        /// <summary>
        /// Возвращает выделенный мышью сервер
        /// </summary>
        public ServerInfo SelectedServer
        {
            get
            {
                return selectedIndex == -1 ? null : servers[selectedIndex];
            }
        }

        /// <summary>
        /// Добавляет заданный сервер в конец списка.
        /// </summary>
        /// <param name="si">Добавляемый сервер</param>
        public void AddServer(ServerInfo si)
        {
            // servers must already be set. The new row is selected, and the event is raised only
            // after both the list and the grid are updated.
            servers.Add(si);
            AddRow(si.Address, si.Name, true);
            if (ServerAdded != null)
            {
                ServerAdded(this);
            }
        }

        /// <summary>
        /// Удаляет выбранные сервера из списка
        /// </summary>
        public void RemoveSelectedServer()
        {
            if (Selected.Rows.Count > 0)
            {
                RowEnumerator rows = Selected.Rows.GetEnumerator();
                var indices = new List<int>();
                while (rows.MoveNext())
                {
                    indices.Add(rows.Current.Index);
                }
                // Removal runs from the highest index down, so earlier removals do not shift later
                // ones; with indices 1 and 3, removing 1 first would move item 3 to position 2.
                indices.Sort();
                for (var i = indices.Count - 1; i >= 0; i--)
                {
                    servers.RemoveAt(indices[i]);
                }
                DeleteSelectedRows(false);
                if (Rows.Count > 0)
                {
                    // After a delete the last remaining row is selected; an empty grid has its
                    // selection cleared, which resets SelectedIndex to -1.
                    SelectRow(Rows.Count - 1);
                }
                else
                {
                    Selected.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Обновляет выбранную в списке строку
        /// </summary>
        public void UpdateSelectedRow()
        {
            ServerInfo si = SelectedServer;
            if (si != null)
            {
                // The row at SelectedIndex is assumed to show the same server, which the matching
                // list and row order guarantees.
                var row = (UltraGridRow)Rows.All[SelectedIndex];
                ((UltraGridCell)row.Cells.All[0]).Value = si.Address;
                ((UltraGridCell)row.Cells.All[1]).Value = si.Name;
            }
        }

        /// <summary>
        /// Выделяет в списке строку по идентификатору и высвечивает её
        /// </summary>
        /// <param name="idx">Идентификатор выделяемой строки</param>
        public void SelectRow(int idx)
        {
            // Out-of-range indices, including any index on an empty grid, are ignored without an
            // error.
            if (idx < 0 || idx >= Rows.Count)
            {
                return;
            }

            Selected.Rows.Clear();
            Selected.Rows.Add(Rows[idx]);
        }

        /// <summary>
        /// Заполняет таблицу серверов
        /// </summary>
        protected void InitGrid()
        {
            if (DataSource != null)
            {
                DataSource.Rows.Clear();
            }
            if (servers != null)
            {
                var selectFirst = true;
                foreach (ServerInfo si in servers)
                {
                    // Only the first server's row is selected; later rows are added without
                    // changing the selection.
                    AddRow(si.Address, si.Name, selectFirst);
                    selectFirst = false;
                }
            }
        }

        private void AddRow(string address, string name, bool select)
        {
            UltraDataRow r = DataSource.Rows.Add();
            r.SetCellValue(KeyServerAddress, address);
            r.SetCellValue(KeyServerName, name);
            if (select)
            {
                // The just-added row is always the last one, so it is selected by Rows.Count - 1;
                // the grid height is then recalculated after every added row.
                SelectRow(Rows.Count - 1);
            }
            UpdateHeight();
        }
    }
}
