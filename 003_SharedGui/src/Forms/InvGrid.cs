/*
 * Grid in the shared flat style, bound to an UltraDataSource through a single row-layout band.
 * Construction only creates the component container. Callers must then invoke Initialize, which at
 * runtime runs the overridable steps in order: data source, tuning, handlers, filters, style and
 * translation. Setting DataSource fixes column defaults, sizes and alignment, then recomputes the
 * height from MaxRowsCount. Boolean columns get special handling throughout: a fixed width, a
 * left-click toggle that keeps the header check box in sync through InvGridCreationFilter, and
 * edit rights switched by Active.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Filters;
using Dravelin.SharedGui.Forms.Design;
using Dravelin.SharedGui.Utils;
using ColumnHeader = Infragistics.Win.UltraWinGrid.UltraGridColumnHeader;

namespace Dravelin.SharedGui.Forms
{
	[Designer(typeof(InvGridDesigner))]
	public class InvGrid : UltraGrid, IStyleSupport, IActiveControl
	{
		/// <summary>
		/// Pixel sizes used both by the row layout in the DataSource setter and by the height
		/// formula in UpdateHeight.
		/// </summary>
		private static readonly int HeaderHeight = 21;
		private static readonly int RowHeight = 22;
		private static readonly int BoolColumnWidth = 40;

		private bool active = true;
		/// <summary>
		/// -1 means the grid height is never derived from the row count.
		/// </summary>
		private int maxRowsCount = -1;

		public InvGrid()
		{
			InitializeComponent();
		}

		#region Custom Initialization

		/// <summary>
		/// The constructor does not call this. Until a caller does, the grid has no style and no
		/// band. Subclasses fill in the empty virtual hooks below.
		/// </summary>
		public void Initialize()
		{
			if (GuiUtility.RuntimeMode)
			{
				InitDataSource();
				TuneControl();
				InitEventHandlers();
				InitCustomFilters();
				ApplyStyle();
				Translate();
			}
		}

		protected virtual void InitDataSource() { }

		protected virtual void InitEventHandlers() { }

		public virtual void Translate() { }

		protected virtual void TuneControl() 
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			UltraGridBand ultraGridBand = new UltraGridBand("Band 0", -1);
			ultraGridBand.UseRowLayout = true;
			this.DisplayLayout.BandsSerializer.Add(ultraGridBand);

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

			SupportThemes = false;
			FlatMode = true;

			DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			DisplayLayout.BorderStyle = UIElementBorderStyle.None;
			DisplayLayout.CaptionVisible = DefaultableBoolean.False;
			DisplayLayout.GroupByBox.Hidden = true;
			DisplayLayout.MaxColScrollRegions = 1;
			DisplayLayout.MaxRowScrollRegions = 1;
			DisplayLayout.Override.HeaderAppearance.ImageBackgroundStyle = ImageBackgroundStyle.Stretched;
			DisplayLayout.Override.HeaderAppearance.TextHAlign = HAlign.Left;
			DisplayLayout.Override.HeaderAppearance.TextVAlign = VAlign.Middle;
			DisplayLayout.Override.CellAppearance.ImageBackgroundStyle = ImageBackgroundStyle.Stretched;
			DisplayLayout.Override.CellAppearance.TextHAlign = HAlign.Left;
			DisplayLayout.Override.CellAppearance.TextVAlign = VAlign.Middle;
			DisplayLayout.Override.ActiveRowAppearance.Reset();
			DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			DisplayLayout.Override.AllowColSizing = AllowColSizing.None;
			DisplayLayout.Override.HeaderClickAction = HeaderClickAction.Select;
			DisplayLayout.Override.HeaderStyle = HeaderStyle.Standard;
			DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			DisplayLayout.Override.SelectTypeCol = SelectType.None;
			DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
			DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
			DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
		}

		protected virtual void InitCustomFilters()
		{
			CreationFilter = new InvGridCreationFilter();
			DrawFilter = new InvGridDrawFilter();
		}

		public virtual void ApplyStyle()
		{
			DisplayLayout.Appearance.BackColor = InvColor.FormBackground;
			DisplayLayout.Appearance.BorderColor  = InvExtendedColor.TableHeaderBorder;

			GuiTypeConverter.GetFontData(DisplayLayout.Override.HeaderAppearance.FontData, InvFont.Bold);
			DisplayLayout.Override.HeaderAppearance.ForeColor = InvColor.ControlBackground;
			DisplayLayout.Override.HeaderAppearance.ForeColorDisabled = InvColor.ControlTextDisabled;
			DisplayLayout.Override.HeaderAppearance.ImageBackground = ImageLoader.GetTableBackground(true);

            GuiTypeConverter.GetFontData(DisplayLayout.Override.CellAppearance.FontData, InvFont.Regular);
            DisplayLayout.Override.CellAppearance.BorderColor = InvExtendedColor.TableCellBorder;
            DisplayLayout.Override.CellAppearance.ForeColor = InvColor.ControlText;
            DisplayLayout.Override.CellAppearance.ForeColorDisabled = InvColor.ControlTextDisabled;
            DisplayLayout.Override.CellAppearance.ImageBackground = ImageLoader.GetTableBackground(false);

			DisplayLayout.Override.RowAppearance.BorderColor = InvExtendedColor.TableCellBorder;
			
			DisplayLayout.Override.SelectedRowAppearance.ForeColor = InvColor.ControlText;
		}

		#endregion //Custom Initialization

		#region IActiveControl

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool Active
		{
			get { return active; }

			set
			{
				// Runs only when the value actually changes. It touches only boolean columns and
				// columns that edit on click; all other columns keep their activation.
				if (value != active)
				{
					active = value;

                    foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
					{
						if (column.DataType.Equals(typeof(bool)))
						{
							column.Header.Enabled = active;
							column.CellActivation = active ? Activation.AllowEdit : Activation.NoEdit;
						}
                        else if (column.CellClickAction == CellClickAction.EditAndSelectText)
						{
							// The open editor is closed first, so no cell is left in edit mode
							// once its column becomes NoEdit.
							if (!active)
                                PerformAction(UltraGridAction.ExitEditMode);

							column.CellActivation = active ? Activation.AllowEdit : Activation.NoEdit;
						}
                    }
				}
			}
		}

		#endregion //IActiveControl

		#region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
			if (e.Button == MouseButtons.Left)
			{
				// Hit-tests the current cursor position rather than e.Location. Disabled elements
				// are ignored.
				Point p = this.PointToClient(Cursor.Position);
                UIElement element = this.DisplayLayout.UIElement.ElementFromPoint(p);

				if (element != null && element.Enabled)
				{
					CellUIElement cell = element.GetAncestor(typeof(CellUIElement)) as CellUIElement;

					if (cell != null)
					{
						UltraGridCell ultraGridCell = cell.Cell;

						if (ultraGridCell.Column.DataType.Equals(typeof(bool)))
						{
							// The cell is toggled before the base handler runs. The cast needs a
							// bool value; new rows get one from the false default set in the
							// DataSource setter.
							ultraGridCell.Value = !(bool)ultraGridCell.Value;

							// Finds this column's header by taking the band-headers child at the
							// column's Index, so it relies on header children being in column
							// order. It then clears the indeterminate marks and recomputes the
							// header check box state.
							HeaderUIElement headerUIElement = (HeaderUIElement)cell.GetAncestor(typeof(RowColRegionIntersectionUIElement))
								.GetDescendant(typeof(BandHeadersUIElement)).ChildElements[ultraGridCell.Column.Index];
							((InvGridCreationFilter)CreationFilter).ClearIndeterminateChecks((ColumnHeader)headerUIElement.GetContext(typeof(ColumnHeader)));

							((CheckBoxUIElement)headerUIElement.GetDescendant(typeof(CheckBoxUIElement))).CheckState =
								InvGridCreationFilter.CalculateHeaderCheckBoxState(headerUIElement);

							headerUIElement.Invalidate();
						}
					}
				}
            }
            
            base.OnMouseDown(e);
        }

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Invalidate();

			base.OnMouseMove(e);
		}

		#endregion //Mouse

		#region Height

		[DefaultValue(-1)]
		[Category("Behavior")]
		public int MaxRowsCount
		{
			get { return maxRowsCount; }
			set
			{
				maxRowsCount = value;

				// Outside the designer the height is applied at once.
				if (!DesignMode)
					UpdateHeight();
			}
		}

		public event EventHandler HeightChanged;

		/// <summary>
		/// Height is the header plus one step of RowHeight - 1 per row, capped at MaxRowsCount.
		/// With MaxRowsCount 5 and 8 rows: 21 + 5 * 21 = 126. With 3 rows: 21 + 3 * 21 = 84. With
		/// no DataSource: 21. HeightChanged fires on every recompute, even when the height is
		/// unchanged.
		/// </summary>
		protected void UpdateHeight()
		{
			if (MaxRowsCount != -1)
			{
				Height = HeaderHeight + (DataSource != null ? Math.Min(DataSource.Rows.Count, MaxRowsCount) * (RowHeight - 1) : 0);

				if (HeightChanged != null)
					HeightChanged(this, EventArgs.Empty);
			}
		}

		#endregion //Height

		#region DataSource

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new UltraDataSource DataSource
		{
			// A bound source that is not an UltraDataSource makes this getter throw
			// InvalidCastException.
			get { return (UltraDataSource)base.DataSource; }
			set
			{
				// Setting null only clears the base binding; column setup and the height update
				// are skipped.
				base.DataSource = value;

				if (DataSource != null)
				{
					foreach (UltraDataColumn column in DataSource.Band.Columns)
					{
						// New rows default to false for bools, which keeps the bool cast in
						// OnMouseDown valid. Strings and images start as null.
						if (column.DataType.Equals(typeof(bool)))
							column.DefaultValue = false;
						else if (column.DataType.Equals(typeof(string)))
							column.DefaultValue = null;
						else if (column.DataType.Equals(typeof(Image)))
							column.DefaultValue = null;
					}

                    foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
					{
						column.RowLayoutColumnInfo.PreferredLabelSize = new Size(0, HeaderHeight);
						column.RowLayoutColumnInfo.PreferredCellSize = new Size(0, RowHeight);

						if (column.DataType.Equals(typeof(bool)))
						{
							column.Width = BoolColumnWidth;
							column.MinWidth = BoolColumnWidth;
							column.MaxWidth = BoolColumnWidth;
						}
						else if (column.DataType.IsPrimitive)// this is a number
						{
                            column.Header.Appearance.TextHAlign = HAlign.Right;
							column.CellAppearance.TextHAlign = HAlign.Right;
						}
					}

                    UpdateHeight();
				}
			}
		}

		public void UpdateDataSource()
		{
            // Leaving edit mode applies any value still held by a cell editor.
            PerformAction(UltraGridAction.ExitEditMode);
		}

		#endregion //DataSource

		#region Column

		public UltraGridColumn GetColumn(string key)
		{
            return DisplayLayout.Bands[0].Columns[key];
		}

		/// <summary>
		/// Gives the column named key the grid width minus the widths of all other columns, clamped
		/// at 0. With Width 300 and other columns of 40 and 120, it gets 140. If the others already
		/// exceed the width, it gets 0.
		/// </summary>
		public void EvaluateLastColumnWidth(string key)
		{
			if (DataSource != null)
			{
				int width = Width;

                foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
				{
					if (column.Key != key)
						width -= column.Width;
				}

                GetColumn(key).Width = width > 0 ? width : 0;
			}
		}

		#endregion //Column

		#region Static Methods

		public static bool IsStringNullOrEmpty(object stringValue)
		{
			// True for DBNull, null and an empty string. It is also true for any non-string value,
			// because "as string" yields null; for example, IsStringNullOrEmpty(5) is true.
			return stringValue is DBNull || string.IsNullOrEmpty(stringValue as string);
		}

		#endregion //Static Methods

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion //Dispose

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
