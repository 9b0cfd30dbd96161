/*
 * Dialog that lists a computer's installed products with checkboxes, where a checked item marks a
 * product for uninstall. The constructor fills the list from computer.InstalledProducts. When that
 * collection is empty, it first refreshes it with UpdateInstalledSoftwareTask. Each list item
 * keeps its InstalledProduct in Tag. OK writes every check state back to PendingUninstall and
 * rebuilds InstalledProducts in list order, while Close leaves the products as they were. Sorting
 * the size column installs a comparer that orders the formatted sizes as numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Properties;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Computer;
using Dravelin.Valmezo.Client.Tools.Implements;
using Infragistics.Win.UltraWinListView;
using System.Collections;
using System.Globalization;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
    public class UninstallForm : InvForm
    {
        private InvListView invListView1;
        private InvButton invOkBtn;
        private InvButton invCloseBtn;
        private InvLabel descriptionForm;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// The en-US format is used both to write the sizes and to parse them back in the comparer,
        /// so separators match whatever the machine's culture is.
        /// </summary>
        private static readonly System.Globalization.NumberFormatInfo formatInfo = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// Comparer instances are created once and reused on every sort of the size column.
        /// </summary>
        private readonly InstalledProductComparerAscending comparerAscending = new InstalledProductComparerAscending();
        private readonly InstalledProductComparerDescending comparerDescending = new InstalledProductComparerDescending();

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UninstallForm));
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("Size(MB)");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.invListView1 = new Dravelin.SharedGui.Forms.InvListView();
            this.invOkBtn = new Dravelin.SharedGui.Forms.InvButton();
            this.invCloseBtn = new Dravelin.SharedGui.Forms.InvButton();
            this.descriptionForm = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.invListView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // invListView1
            // 
            this.invListView1.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.invListView1.ItemSettings.DefaultImage = global::Dravelin.Valmezo.Client.Properties.Resources.msi;
            this.invListView1.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Extended;
            resources.ApplyResources(this.invListView1, "invListView1");
            this.invListView1.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.invListView1.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
            this.invListView1.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.invListView1.MainColumn.DataType = typeof(string);
            this.invListView1.MainColumn.Key = "Program Name";
            this.invListView1.MainColumn.Width = 450;
            this.invListView1.Name = "invListView1";
            ultraListViewSubItemColumn1.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            ultraListViewSubItemColumn1.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
            ultraListViewSubItemColumn1.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            ultraListViewSubItemColumn1.DataType = typeof(string);
            ultraListViewSubItemColumn1.Key = "Size(MB)";
            appearance1.TextHAlign = Infragistics.Win.HAlign.Right;
            ultraListViewSubItemColumn1.SubItemAppearance = appearance1;
            ultraListViewSubItemColumn1.Width = 90;
            this.invListView1.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            ultraListViewSubItemColumn1});
            this.invListView1.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.invListView1.ViewSettingsDetails.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
            this.invListView1.ViewSettingsList.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
            // 
            // invOkBtn
            // 
            resources.ApplyResources(this.invOkBtn, "invOkBtn");
            this.invOkBtn.Name = "invOkBtn";
            this.invOkBtn.Click += new System.EventHandler(this.invOkBtn_Click);
            // 
            // invCloseBtn
            // 
            resources.ApplyResources(this.invCloseBtn, "invCloseBtn");
            this.invCloseBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.invCloseBtn.Name = "invCloseBtn";
            this.invCloseBtn.Click += new System.EventHandler(this.invCloseBtn_Click);
            // 
            // descriptionForm
            // 
            resources.ApplyResources(this.descriptionForm, "descriptionForm");
            this.descriptionForm.Name = "descriptionForm";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.descriptionForm);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // UninstallForm
            // 
            this.AcceptButton = this.invOkBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.invCloseBtn;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.invCloseBtn);
            this.Controls.Add(this.invOkBtn);
            this.Controls.Add(this.invListView1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UninstallForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.invListView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// When this is null, InitializeList returns at once and the list stays empty.
        /// </summary>
        private readonly Dravelin.SharedCore.Net.InvComputer computer;
        private List<InstalledProduct> listOfPrograms;
        private readonly List<string> RateFormat;

        /// <summary>
        /// InitializeComponent must run first, because ApplyStyle, Translate and the list fill all
        /// use the controls it creates.
        /// </summary>
        public UninstallForm(InvComputer computer)
        {
            this.computer = computer;
            InitializeComponent();
            ApplyStyle();
            Translate();
            InitializeList();
            InitEventHandlers();
            RateFormat = new List<string>();
            RateFormat.Add("bytes");
            RateFormat.Add("Kb");
            RateFormat.Add("Mb");
            RateFormat.Add("Gb");
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            invCloseBtn.Font = GuiResources.HmbFont.Bold;
            invOkBtn.Font = GuiResources.HmbFont.BoldBig;
        }

        public override void Translate()
        {
            Text = Translator.GetString(GetType(), "Title");
            invOkBtn.Text = GuiCommonStrings.GetButtonName("OK");
            invCloseBtn.Text = GuiCommonStrings.GetButtonName("Close");
            descriptionForm.Text = Translator.GetString(GetType(), "Description");
        }

        protected override void InitEventHandlers()
        {
            // The handler runs before each column sort, so the size column's comparer is set
            // before the sort uses it.
            invListView1.ColumnSorting += new ColumnSortingEventHandler(invListView1ColumnSorting);
        }

        private void InitializeList()
        {
            if (computer == null)
            {
                return;
            }
            if (computer.InstalledProducts.Count == 0)
            {
                UpdateInstalledSoftwareTask task = new UpdateInstalledSoftwareTask();
                task.Update(computer);
            }
            listOfPrograms = computer.InstalledProducts;
            FillListView();
        }

        /// <summary>
        /// Rebuilds all items. The wait cursor is reset in finally, and an exception is only
        /// logged, which leaves any items added so far in place.
        /// </summary>
        private void FillListView()
        {
            if (listOfPrograms == null)
            {
                return;
            }
            WaitCursor = true;
            try
            {
                invListView1.Items.Clear();
                foreach (InstalledProduct product in listOfPrograms)
                {
                    UltraListViewSubItem[] subItems = new UltraListViewSubItem[] { new UltraListViewSubItem(), null };
                    object  sizeValue = product.EstimatedSize;
                    // A size of zero or below shows "n/a". Otherwise, for example, 1500000 / 1024
                    // = 1464.84375 is shown as "1,464.84" by the N format with en-US settings.
                    if (Convert.ToInt64(sizeValue) <= 0){
                        sizeValue = "n/a";
                    }
                    else{
                        sizeValue = (product.EstimatedSize/1024d).ToString("N", formatInfo);
                    }                    
                    subItems[0].Value = sizeValue;
                    UltraListViewItem item = new UltraListViewItem(product.Name,subItems);
                    // Checks start from PendingUninstall, so reopening the dialog shows the
                    // earlier choices.
                    item.CheckState = product.PendingUninstall ? CheckState.Checked : CheckState.Unchecked;
                    item.Tag = product;
                    invListView1.Items.Add(item);
                }
                if (invListView1.Items.Count > 0)
                {
                    invListView1.SelectedItems.Add(invListView1.Items[0]);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                WaitCursor = false;
            }
        }        

        /// <summary>
        /// Empties the collection and re-adds each product from the list. Afterwards it holds the
        /// listed products in their current display order, each with PendingUninstall matching its
        /// checkbox.
        /// </summary>
        private void ApplyChanges()
        {
            computer.InstalledProducts.Clear();
            for (int i = 0; i < invListView1.Items.Count; i++)
            {
                InstalledProduct item = (InstalledProduct)invListView1.Items[i].Tag;
                if (Convert.ToBoolean(invListView1.Items[i].CheckState == CheckState.Checked))
                {
                    item.PendingUninstall = true;
                }
                else
                {
                    item.PendingUninstall = false;
                }
                computer.InstalledProducts.Add(item);
            }
        }

        // Event handlers -----------------

        private void invCloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void invOkBtn_Click(object sender, EventArgs e)
        {
            ApplyChanges();
            Close();
        }

        private void invListView1ColumnSorting(object sender, ColumnSortingEventArgs e)
        {
            // Only the size column gets a custom comparer; a sort value other than Ascending or
            // Descending keeps the comparer already set.
            if (e.Column == invListView1.SubItemColumns[0])
            {
                if (e.NewValue == Sorting.Ascending)
                {
                    invListView1.SubItemColumns[0].SortComparer = this.comparerAscending;
                }
                if (e.NewValue == Sorting.Descending)
                {
                    invListView1.SubItemColumns[0].SortComparer = this.comparerDescending;
                }
            }
        }
        /// <summary>
        /// Returns the numeric size comparison unchanged.
        /// </summary>
        private class InstalledProductComparerDescending : IComparer
        {
            public int Compare(object x, object y)
            {
                return InstalledProductComparer.Compare(x, y);
            }
        }
        /// <summary>
        /// Returns the numeric size comparison with its sign inverted.
        /// </summary>
        private class InstalledProductComparerAscending : IComparer
        {
            public int Compare(object x, object y)
            {
                return InstalledProductComparer.Compare(x, y) * (-1);
            }
        }
        private class InstalledProductComparer
        {
            /// <summary>
            /// Reads the first sub-item text of each item, and counts a null item or "n/a" as 0.
            /// Double.Parse accepts thousands separators here, so "1,464.84" against "2.00"
            /// compares 1464.84 with 2 and gives a positive result.
            /// </summary>
            public static int Compare(object x, object y)
            {
                String xSize, ySize;
                if (x == null)
                {
                    xSize = "0";
                }
                else
                {
                    xSize   = ((UltraListViewItem)x).SubItems[0].Value.ToString();
                }
                if (y == null)
                {
                    ySize = "0";
                }
                else
                {
                    ySize   = ((UltraListViewItem)y).SubItems[0].Value.ToString();
                }
                if (xSize.Equals("n/a"))
                {
                    xSize = "0";
                }
                if (ySize.Equals("n/a"))
                {
                    ySize = "0";
                }
                return Double.Parse(xSize, formatInfo).CompareTo(Double.Parse(ySize, formatInfo));
            }
        }
    }
}
