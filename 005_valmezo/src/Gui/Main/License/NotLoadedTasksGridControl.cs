/*
 * A grid with two string columns for listing tasks by source name and target name. InitDataSource
 * builds the two-column UltraDataSource. Translate sets each column header from Translator, using
 * this type and the column key. OnVisibleChanged translates again whenever the first column's
 * caption no longer matches the current translation. AddTask appends one row at a time and resizes
 * the grid.
 */
using System;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Common;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.SharedGui.Utils;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedCore.Common;

namespace Dravelin.Valmezo.Client.Gui.Main.License
{
	internal class NotLoadedTasksGridControl : InvGrid
	{
		/// <summary>
		/// These keys serve as both the data source column names and the translation keys for the
		/// headers.
		/// </summary>
		private static readonly string KeySourceName = "KeySourceName";
		private static readonly string KeyTargetName = "KeyTargetName";

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Public constructors

		public NotLoadedTasksGridControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Translate does nothing while DataSource is null, so it is called only after
		/// base.Initialize.
		/// </summary>
		public void Initialize()
		{
			base.Initialize();

			Translate();
		}

		public override void Translate()
		{
			if (DataSource != null)
			{
				//Translate column headers
				foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
				{
					column.Header.Caption = Translator.GetString(this.GetType(), column.Key);
				}
			}
		}

		protected override void InitDataSource()
		{
			UltraDataSource dataSource = new UltraDataSource();
			dataSource.Band.Columns.Add(KeySourceName, typeof(String));
			dataSource.Band.Columns.Add(KeyTargetName, typeof(String));

			DataSource = dataSource;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Comparing one header to its current translation avoids retranslating on every
			// visibility change. The headers are refreshed only when the text differs, for example
			// after the language was switched while the grid was hidden.
			if (DataSource != null && !GetColumn(KeySourceName).Header.Caption.Equals(
				 Translator.GetString(GetType(), KeySourceName)))
			{
				Translate();
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Takes the target before the source, which is the reverse of the column order. Each call
		/// appends a new row, even for a duplicate pair, then turns on AutoSize and calls
		/// UpdateHeight.
		/// </summary>
		public void AddTask(string target, string source)
		{
			UltraDataRow dataRow = DataSource.Rows.Add();
			dataRow.SetCellValue(KeyTargetName, target);
			dataRow.SetCellValue(KeySourceName, source);
			this.AutoSize = true;
			UpdateHeight();
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
