/*
 * Grid control that lists script packages, one row per package, showing the main executable's file
 * name and the package location. The ScriptPackages setter fills the rows from ScriptPackage
 * objects kept in each data row's Tag, and the getter returns those same objects. Edits go
 * straight into those objects: the location column's edit button opens a folder or file picker and
 * writes the choice back, and SetMainScript sets the executable of the active row's package.
 * Initialize must run before the other members, because it creates the data source they use.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
	public class ManageScriptsGridControl : InvGrid
	{
		#region Constants

		/// <summary>
		/// Column keys, also used as translation keys for the column captions.
		/// </summary>
		private static readonly string KeyScriptName = "ExecutableName";
		private static readonly string KeyScriptLocation = "ScriptLocation";

		#endregion

		private IContainer components;

		List<ScriptPackage> scriptPackages;

		#region Override methods

		#region Disposing

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#endregion

		#region Private Methods

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		#endregion

		#region Constructors

		public ManageScriptsGridControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Grid Members

		#region Initializing

		public void Initialize()
		{
			// Base setup runs first, then the data source, then the captions, because Translate
			// needs the columns created by InitDataSource.
			base.Initialize();

			InitDataSource();
			Translate();
		}

		protected void InitDataSource()
		{
			//Define Datasource
			UltraDataSource scriptSource = new UltraDataSource();
			scriptSource.Band.Columns.Add(KeyScriptName, typeof (string));
			scriptSource.Band.Columns.Add(KeyScriptLocation, typeof (string));
			// Rows can be deleted from the bound data source.
			scriptSource.AllowDelete = true;
			DataSource = scriptSource;

			//Define the display of diskpath row
			UltraGridColumn column = GetColumn(KeyScriptLocation);
			// Location cells show an edit button on hover; clicking it raises ClickCellButton,
			// which OnCellButtonClicked handles. The column gets 70% of the control width, e.g.
			// 350 of 500 pixels.
			column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
			column.ButtonDisplayStyle = ButtonDisplayStyle.OnMouseEnter;
			column.Width = Width*7/10;
			EvaluateLastColumnWidth(KeyScriptName);

			// Only one row can be selected at a time, matching the single active row that the
			// other methods work on.
			DisplayLayout.Override.SelectTypeRow = SelectType.Single;
		}

		protected override void TuneControl()
		{
			base.TuneControl();
			MaxRowsCount = 5;
		}

		#endregion

		#region Common methods

		protected override void InitEventHandlers()
		{
			base.InitEventHandlers();
			ClickCellButton += OnCellButtonClicked;
		}

		public void Translate()
		{
			// Captions are looked up by column key, so renaming a key also changes the translation
			// entry it needs.
			if (DataSource != null)
				foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
				{
					column.Header.Caption = Translator.GetString(GetType(), column.Key);
				}
			TranslateEditButtons();
		}

		private void TranslateEditButtons()
		{
			string tooltip = GuiCommonStrings.GetTooltipString(GetType(), KeyScriptLocation);
			// Only rows present at call time receive the tooltip.
			foreach (UltraGridRow row in Rows)
			{
				row.Cells[KeyScriptLocation].ToolTipText = tooltip;
			}
		}

		#endregion

		#region Programming methods

		public void ActivateRow(int index)
		{
			// Does nothing when the active row's index is negative; otherwise the row at index is
			// activated, regardless of which row is currently active.
			if (ActiveRow.Index < 0)
				return;
			OnActiveRowChange(Rows[index], false);
		}

		public void AddRows(int count)
		{
			// Rows added here have no Tag, so the ScriptPackages getter returns null for them, and
			// the methods that cast the Tag get no package.
			for (int i = 0; i < count; i++)
				DataSource.Rows.Add();
			UpdateHeight();
		}

		public void DeleteActiveRow()
		{
			// Grid rows and data source rows are matched by index, here and wherever the active
			// row's Tag is read; this holds as long as the grid shows the data rows in source
			// order.
			DataSource.Rows.RemoveAt(ActiveRow.Index);
		}

		private string BuildExecutableCellValue(string locationPath)
		{
			StringBuilder sb = new StringBuilder();
			string[] files = Directory.GetFiles(locationPath);
			foreach (string fileName in files)
			{
				string ext = Path.GetExtension(fileName).ToLower();
				if (ext == ".exe" || ext == ".bat" || ext == ".cmd" || ext == ".pif" || ext == ".com")
				{
					return Path.GetFileName(fileName);
				}
			}
			return string.Empty;
		}

		public List<ScriptPackage> ScriptPackages
		{
			get
			{
				// UpdateDataSource is called before the rows are read. Packages come back in row
				// order and are the same objects that were passed to the setter.
				UpdateDataSource();
				List<ScriptPackage> packages = new List<ScriptPackage>();
				foreach (UltraDataRow row in DataSource.Rows)
				{
					packages.Add((ScriptPackage)row.Tag);
				}
				return packages;
			}
			set
			{
				// The row count before clearing decides which row becomes active afterwards.
				int oldCount = Rows.Count;
				DataSource.Rows.Clear();
				foreach (var package in value)
				{

					UltraDataRow row = DataSource.Rows.Add();
					// Shows only the executable's file name, or the translated PleaseSelect text
					// when no executable is set.
					row[KeyScriptName] = string.IsNullOrEmpty(package.Executable)
											 ? Translator.GetString(typeof (ManageScriptsGridControl), "PleaseSelect")
											 : Path.GetFileName(package.Executable);
					row[KeyScriptLocation] = package.Location;
					// The package object itself is kept, so later edits in the grid change the
					// caller's objects.
					row.Tag = package;
				}
				UpdateHeight();
				// If the grid was empty before, the first row is activated, otherwise the last:
				// with 3 new packages, that is row 0 when there were no rows and row 2 when there
				// were some.
				if (Rows.Count > 0)
					OnActiveRowChange(Rows[(oldCount == 0) ? 0 : Rows.Count - 1], false);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ScriptPackage GetCurrentScript()
		{
			// Returns null when no row is active.
			if (ActiveRow != null)
			{
				return (ScriptPackage)DataSource.Rows[ActiveRow.Index].Tag;
			}
			return null;
		}

		/// <summary>
		/// Sets the executable of the active row's script package
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public void SetMainScript(string name)
		{
			// Null or empty names are ignored. The package keeps the full path while the cell
			// shows only the file name, e.g. C:\s\run.bat shows as run.bat.
			if (!string.IsNullOrEmpty(name))
			{
				((ScriptPackage)DataSource.Rows[ActiveRow.Index].Tag).Executable = name;
				ActiveRow.Cells[KeyScriptName].Value = Path.GetFileName(name);
			}
		}

		#endregion

		#region Event handlers

		private void OnCellButtonClicked(object sender, CellEventArgs e)
		{
			// Only the location column's button is handled.
			if (e.Cell.Column.Key == KeyScriptLocation)
			{
				PerformAction(UltraGridAction.EnterEditMode);

				ScriptPackage pkg = (ScriptPackage)DataSource.Rows[e.Cell.Row.Index].Tag;
				// The picker depends on the package's current location: an existing directory
				// opens a folder dialog, and anything else, whether a file or a missing path,
				// opens a file dialog.
				if (Directory.Exists(pkg.Location))
				{
					OpenNetworkFolderForm dialog = new OpenNetworkFolderForm();
					if (!IsStringNullOrEmpty(e.Cell.Value))
					{
						dialog.FolderName = (string)e.Cell.Value;
					}
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						// Choosing a folder changes only Location; the executable is kept, and the
						// name cell is refreshed from it.
						pkg.Location = dialog.FolderName;
						e.Cell.Value = pkg.Location;
						e.Cell.Row.Cells[KeyScriptName].Value =
							string.IsNullOrEmpty(pkg.Executable)
								? Translator.GetString(typeof (ManageScriptsGridControl), "PleaseSelect")
								: Path.GetFileName(pkg.Executable);
						OnActiveRowChange(e.Cell.Row, false);
					}
				}
				else
				{
					OpenFileDialog dialog = new OpenFileDialog();
					// The file dialog is prefilled only when the cell holds the path of an
					// existing file.
					if (!IsStringNullOrEmpty(e.Cell.Value) && File.Exists((string)e.Cell.Value))
					{
						dialog.FileName = (string)e.Cell.Value;
					}

					if (dialog.ShowDialog() == DialogResult.OK)
					{
						// Choosing a file makes it both the location and the executable.
						pkg.Location = dialog.FileName;
						pkg.Executable = dialog.FileName;
						e.Cell.Value = pkg.Location;
						e.Cell.Row.Cells[KeyScriptName].Value = Path.GetFileName(pkg.Executable);
						OnActiveRowChange(e.Cell.Row, false);
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
