using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedGui.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Xen;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    /// <summary>
    /// Компонент для отображения списка серверов. Расширение десктопного компонента SGF InvGrid.
    /// </summary>
    class ServersListGridControl : InvGrid
    {
        /// <summary>
        /// These keys name the data columns and are also used to look up the header captions.
        /// </summary>
        private static readonly string KeyServerName = "KeyName";
        private static readonly string KeyServerAddress = "KeyAddress";
        
        private System.ComponentModel.IContainer components;
        protected PreferencesForm prefForm; // InternalUsed обязательно указать связанную форму PreferencesForm
        bool xenSupport; // Если true, то грид списка серверов отображает Xen сервера, иначе ESX

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, генерируемый конструктором форм Windows

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Методы

        /// <summary>
        /// связанная форма PreferencesForm
        /// </summary>
        public PreferencesForm PrefForm
        {
            get { return prefForm; }
            set { prefForm = value; }
        }

        /// <summary>
        /// Представляет сервера Xen? (иначе ESX)
        /// </summary>
        public bool XenSupport
        {
            get { return xenSupport; }
            set { xenSupport = value; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ServersListGridControl()
        {
            // XenSupport must be set before LoadServersList, since the grid filter reads it.
            XenSupport = false;
            InitializeComponent();
        }

        /// <summary>
        /// Выполняет инициализацию (начальную генерацию) объекта, переводит его
        /// </summary>
        public void Initialize()
        {
            base.Initialize();
            // Translate does nothing while DataSource is still null.
            Translate();
        }

        public override void Translate()
        {
            // Captions stay unchanged until the data source exists. Column keys double as
            // translation keys.
            if (DataSource != null)
            {
                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
                    column.Header.Caption = Translator.GetString(this.GetType(), column.Key);
            }
        }

        /// <summary>
        /// Инициализирует источник данных Grid контрола
        /// </summary>
        protected override void InitDataSource()
        {
            UltraDataSource ds = new UltraDataSource();
            ds.Band.Columns.Add(KeyServerAddress, typeof(string));
            ds.Band.Columns.Add(KeyServerName, typeof(string));

            DataSource = ds;
        }

        /// <summary>
        /// Инициализирует обработку событий компонента
        /// </summary>
        protected override void InitEventHandlers()
        {
            base.InitEventHandlers();

            AfterSelectChange +=
                new AfterSelectChangeEventHandler(OnAfterSelectChange);
        }

        /// <summary>
        /// Добавляет ESX сервер. Если гриде отображаются Xen сервера, то вызов метода ничего не делает.
        /// </summary>
        /// <param name="serverInfo"></param>
        /// <returns></returns>
        public bool AddServer(ServerInfo serverInfo)
        {
            bool result = false;
            if (!XenSupport)
            {
                AddServerBase(serverInfo);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Добавляет Xen сервер. Если гриде отображаются ESX сервера (не Xen), то вызов метода ничего не делает.
        /// </summary>
        /// <param name="serverInfo"></param>
        /// <returns></returns>
        public bool AddServer(XenServerInfo serverInfo)
        {
            bool result = false;
            if (XenSupport)
            {
                AddServerBase(serverInfo);
                result = true;
            }
            return result;
        }

        private void AddServerBase(ServerInfo serverInfo)
        {
            // The server goes into the shared storage first, then a row is added. Storage holds
            // both ESX and Xen servers.
            ServerStorageManager.ServerStorage.Servers.Add(serverInfo);
            AddRow(serverInfo);
        }

        /// <summary>
        /// Удаляет выбранный в гриде сервер
        /// </summary>
        /// <returns>true - если сервер был удален, false - нет</returns>
        public bool DeleteSelectedServer()
        {
            bool result = false;
            // Only the first selected row's server is looked up. With an empty selection nothing
            // is removed and the result is false.
            foreach (UltraGridRow row in Selected.Rows)
            {
                ServerInfo srvInfo = (ServerInfo)row.Tag;
                result = ServerStorageManager.ServerStorage.Servers.Remove(srvInfo);
                DeleteSelectedRows(false);
                break;
            }
            return result;
        }

        /// <summary>
        /// Grid row and data row are matched by index, so grid order must follow data source order.
        /// The new row is expected to be last.
        /// </summary>
        private void AddRow(ServerInfo serverInfo)
        {
            //Вставляем в DataSource
            UltraDataRow dataRow = DataSource.Rows.Add();
            //Привязываем строку дата-источника к строке таблицы
            Rows[dataRow.Index].Tag = serverInfo;

            //Копируем значения в DataRow
            dataRow.SetCellValue(KeyServerAddress, serverInfo.Address);
            dataRow.SetCellValue(KeyServerName, serverInfo.Name);

            //Выделяем только добавленую (последнюю) строку
            Selected.Rows.Clear();
            Selected.Rows.Add( Rows[Rows.Count-1]);
            GetColumn(KeyServerAddress).ResetMinWidth();
            // The minimum width is reset first so the width computed from the content is not held
            // at an earlier minimum.
            GetColumn(KeyServerAddress).Width = GetColumn(KeyServerAddress).CalculateAutoResizeWidth(2, true);
            UpdateHeight();
        }

        /// <summary>
        /// Отображает хранилище серверов на гриде
        /// </summary>
        protected void ServersToGrid()
        {
            // Rows are cleared before the refill so repeated loads do not duplicate them. The
            // storage itself is not touched.
            this.DataSource.Rows.Clear();

            // Only servers of the kind this grid shows are added. A XenServerInfo is also a
            // ServerInfo, so the test is whether the "as" cast succeeds, compared against
            // XenSupport.
            foreach (ServerInfo srvInfo in ServerStorageManager.ServerStorage.Servers)
            {
                //XenForm показывает только Xen сервера
                if (XenSupport == ((srvInfo as XenServerInfo) != null))
                    AddRow(srvInfo);
            }
        }

        /// <summary>
        /// PrefForm must be set before the selection changes, because it is used without a null
        /// check.
        /// </summary>
        protected void OnAfterSelectChange(object sender, EventArgs e)
        {
            ServerInfo selectedSrvInfo = null;
            foreach (UltraGridRow row in Selected.Rows)
            {
                selectedSrvInfo = (ServerInfo)row.Tag;
                break;
            }
            // An empty selection leaves the form unchanged.
            if (selectedSrvInfo != null)
            {
                // The Xen check comes first because a XenServerInfo also passes as a ServerInfo.
                if (selectedSrvInfo is XenServerInfo)
                {
                    PrefForm.SetCurrentEnabledXen(true, false);
                    PrefForm.UpdateXenServerInfo((XenServerInfo)selectedSrvInfo);
                }
                else
                {
                    PrefForm.SetCurrentEnabledEsx(true, false);
                    PrefForm.UpdateServerInfo(selectedSrvInfo);
                }
            }
        }

        /// <summary>
        /// Загружает (и показывает) в гриде список серверов из хранилища
        /// </summary>
        public void LoadServersList()
        {
            // Translate необходимо вызывать только каждый раз
            Translate();
            // The storage is loaded before the grid is rebuilt from it.
            ServerStorageManager.ServerStorage.Load();
            ServersToGrid();
        }

        /// <summary>
        /// Сохраняет список серверов из грида в хранилище
        /// </summary>
        public void SaveServersList()
        {
            // The whole storage is saved, including servers of the kind this grid does not show.
            ServerStorageManager.ServerStorage.Save();
        }

        /// <summary>
        /// Выбирает в гриде ESX или Xen сервер
        /// </summary>
        /// <param name="serverInfo">Сервер для выбора</param>
        /// <returns>true - если сервер был выбран, false - нет</returns>
        public bool SelectServer(ServerInfo serverInfo)
        {
            bool result = false;
            foreach (UltraGridRow ugr in this.Rows)
            {
                // Every row is expected to carry a Tag, which AddRow always sets. The match relies
                // on ServerInfo.Equals.
                if (ugr.Tag.Equals(serverInfo))
                {
                    Selected.Rows.Clear();
                    Selected.Rows.Add(ugr);
                    ActiveRow = ugr;
                    Focus();
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Заменяет данные по выбранному в гриде серверу
        /// </summary>
        /// <param name="oldServerInfo">Старые данные о сервере</param>
        /// <param name="newServerInfo">Новые данные о сервере</param>
        /// <returns>true - если сервер был заменен, false - нет</returns>
        public bool EditServer(ServerInfo oldServerInfo, ServerInfo newServerInfo)
        {
            bool result = false;
            List<ServerInfo> servers = ServerStorageManager.ServerStorage.Servers;
            // Only the first equal entry in the storage is replaced.
            for (int i = 0; i < servers.Count; i++)
            {
                if (servers[i].Equals(oldServerInfo))
                {
                    servers[i] = newServerInfo;
                    break;
                }
            }
            // The result reflects only the grid. If no row matches, false is returned even when
            // the storage entry was replaced.
            foreach (UltraGridRow ugr in this.Rows)
            {
                if (ugr.Tag.Equals(oldServerInfo))
                {
                    ugr.Tag = newServerInfo;
                    // The grid row index is used to reach the data row, which needs both to keep
                    // the same order.
                    DataSource.Rows[ugr.Index].SetCellValue(KeyServerAddress,
                        newServerInfo.Address);
                    DataSource.Rows[ugr.Index].SetCellValue(KeyServerName, 
                        newServerInfo.Name);
                    GetColumn(KeyServerAddress).ResetMinWidth();
                    GetColumn(KeyServerAddress).Width = GetColumn(KeyServerAddress).CalculateAutoResizeWidth(2, true);
                    UpdateHeight();
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает выбранный в гриде сервер
        /// </summary>
        /// <returns>Выбранный сервер, или null</returns>
        public ServerInfo GetSelectedServer()
        {
            ServerInfo result = null;
            foreach(UltraGridRow row in Selected.Rows)
            {
                result = (ServerInfo)row.Tag;
                break;
            }
            return result;
        }

        #endregion
    }
}
