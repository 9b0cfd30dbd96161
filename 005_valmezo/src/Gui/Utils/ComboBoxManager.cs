/*
 * Static helpers fill the option lists of the migration UI. They cover plain enum lists, storage
 * adapter types and HAL types filtered by the target VM type through MigrationOptions, and
 * target-server lists read from ServerStorageManager. Every populate method clears the control
 * first, so it can be called again whenever the target VM type or source changes. The adapter
 * methods try to keep the user's earlier choice. The server methods reload the stored servers on
 * each call and add a localized network shared folder entry where it applies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.SharedCore.Common;
using Infragistics.Win;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Utils
{
    internal static class ComboBoxManager
    {
        /// <summary>
        /// Lists every value of enumType except those in exclude, compared by Enum equality, then
        /// selects the first remaining item; exclude must not be null because Contains is called on
        /// it.
        /// </summary>
        public static void PopulateUltraComboEditor(UltraComboEditor comboEditor, Type enumType, List<Enum> exclude)
        {
            comboEditor.Items.Clear();
            foreach (Enum value in Enum.GetValues(enumType))
            {
                if (!exclude.Contains(value))
                    comboEditor.Items.Add(value);
            }
            comboEditor.SelectedIndex = 0;
        }

        /// <summary>
        /// Same as the overload above with nothing excluded; values appear in the order
        /// Enum.GetValues returns them, which is by underlying value.
        /// </summary>
        public static void PopulateUltraComboEditor(UltraComboEditor comboEditor, Type enumType)
        {
            comboEditor.Items.Clear();
            foreach (Enum value in Enum.GetValues(enumType))
            {
                comboEditor.Items.Add(value);
            }
            comboEditor.SelectedIndex = 0;
        }

        public static void PopulateAdapterCombo(InvComboBox comboAdapterType, VmType targetVmType)
        {
            // The current selection is read before Items.Clear so it can be re-selected if the new
            // list still offers it; with nothing selected, Lsi is the preferred adapter.
            AdapterType prevAdapterType = comboAdapterType.Value != null ?
                (AdapterType)comboAdapterType.Value : AdapterType.Lsi;

            comboAdapterType.Items.Clear();

            // An adapter is listed only when GetVmTypes includes the target VM type, and a null
            // result skips the adapter. The break stops the scan once the adapter is added, so it
            // appears only once.
            foreach (AdapterType adapter in Enum.GetValues(typeof(AdapterType)))
            {
                VmType[] types = MigrationOptions.GetVmTypes(adapter);
                if (types != null)
                {
                    foreach (VmType vmType in types)
                    {
                        if (vmType == targetVmType)
                        {
                            comboAdapterType.Items.Add(adapter);

                            if (adapter == prevAdapterType)
                            {
                                comboAdapterType.Value = adapter;
                            }
                            break;
                        }
                    }
                }
            }
            // Keeps the combo from ending with no selection when the preferred adapter is not
            // supported for this VM type, by taking the first listed adapter.
            if (comboAdapterType.Value == null && comboAdapterType.Items.Count > 0)
            {
                comboAdapterType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Like the overload above, except that adapters in exclude are never added even when the
        /// target VM type supports them, so an excluded previous choice is not re-selected by the
        /// loop.
        /// </summary>
        public static void PopulateAdapterCombo(InvComboBox comboAdapterType, VmType targetVmType, List<AdapterType> exclude)
        {
            AdapterType prevAdapterType = comboAdapterType.Value != null ?
                (AdapterType)comboAdapterType.Value : AdapterType.Lsi;

            comboAdapterType.Items.Clear();

            foreach (AdapterType adapter in Enum.GetValues(typeof(AdapterType)))
            {
                VmType[] types = MigrationOptions.GetVmTypes(adapter);
                if (types != null)
                {
                    foreach (VmType vmType in types)
                    {
                        if (vmType == targetVmType)
                        {
                            bool skip = false;
                            foreach (AdapterType excludeAdapter in exclude)
                            {
                                if (adapter == excludeAdapter)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                            if (!skip)
                            {
                                comboAdapterType.Items.Add(adapter);

                                if (adapter == prevAdapterType)
                                {
                                    comboAdapterType.Value = adapter;
                                }
                            }
                        }
                    }
                }
            }
            if (comboAdapterType.Value == null && comboAdapterType.Items.Count > 0)
            {
            comboAdapterType.SelectedIndex = 0;
            }
        }        

        /// <summary>
        /// Lists the HAL types that MigrationOptions calls compatible with the source HAL and whose
        /// VM types for the given OS version include the target. A null compatibility result leaves
        /// the list empty, and no item is selected here.
        /// </summary>
        public static void PopulateHalCombo(InvValueList halTypesList, HalType sourceHalType, VmType targetVmType, OsVersion osVersion)
        {            
            halTypesList.ValueListItems.Clear();

            HalType[] types = MigrationOptions.GetCompatibleHalTypes(sourceHalType);
            if (types != null)
            {
                foreach (HalType hal in types)
                {
                    VmType[] vmTypes = MigrationOptions.GetVmTypes(hal, osVersion);
                    if (Array.IndexOf<VmType>(vmTypes, targetVmType) != -1)
                    {                        
                        halTypesList.ValueListItems.Add(hal);
                    }
                }
            }
        }

        /// <summary>
        /// For Vmware, every stored server except Xen servers is listed; for XEN, only Xen servers
        /// are listed; each server is shown as "Name (Address)". Every type other than XEN also
        /// gets the shared folder entry last, so a type that is neither Vmware nor XEN shows only
        /// that entry. No item is selected.
        /// </summary>
        public static void PopulateESXCombo(InvComboBox comboBoxESXList, VmType targetVmType)
        {
            comboBoxESXList.Items.Clear();
            ServerStorageManager.ServerStorage.Load();
            string text;
            if (targetVmType == VmType.Vmware)
            {
                for (int i = 0; i < ServerStorageManager.ServerStorage.Servers.Count; ++i)
                {
                    ServerInfo server = ServerStorageManager.ServerStorage.Servers[i];
                    if ((server is XenServerInfo))
                    {
                        continue;
                    }
                    text = server.Name + " (" + server.Address + ")";
                    comboBoxESXList.Items.Add(text);
                }
            }
            if (targetVmType == VmType.XEN)
            {
                for (int i = 0; i < ServerStorageManager.ServerStorage.Servers.Count; ++i)
                {
                    ServerInfo server = ServerStorageManager.ServerStorage.Servers[i];
                    if ((server is XenServerInfo))
                    {
                        text = server.Name + " (" + server.Address + ")";
                        comboBoxESXList.Items.Add(text);
                    }
                }
            }
            if (targetVmType != VmType.XEN)
            {
                text = Translator.GetString(typeof(MigrationPropertiesControl), "textNetworkSharedFolder");
                comboBoxESXList.Items.Add(text);
            }
            comboBoxESXList.LimitToList = false;
        }

        /// <summary>
        /// The shared folder entry goes in at index 0, ahead of every stored server of any type, so
        /// selecting index 0 makes it the default target.
        /// </summary>
        public static void PopulateTargetServerCombo(InvComboBox comboBoxTargetServerList)
        {
            comboBoxTargetServerList.Items.Clear();
            string text;
            text = Translator.GetString(typeof(MigrationPropertiesControl), "textNetworkSharedFolder");
            comboBoxTargetServerList.Items.Add(text);

            ServerStorageManager.ServerStorage.Load();
            for (int i = 0; i < ServerStorageManager.ServerStorage.Servers.Count; ++i)
            {
                ServerInfo server = ServerStorageManager.ServerStorage.Servers[i];
                text = server.Name + " (" + server.Address + ")";
                comboBoxTargetServerList.Items.Add(text);
            }
            comboBoxTargetServerList.SelectedIndex = 0;
        }
    } 
}
