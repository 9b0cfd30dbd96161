using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Dravelin.SharedGui.Common.Filters
{
	/// <summary>
	/// Puts a check box into the header of each column of check boxes; the header's check box shows whether
	/// all, none or some of the column's cells are checked.
	/// </summary>
	internal class InvGridCreationFilter : InvScrollableControlCreationFilter
	{
		/// <summary>
		/// Headers whose check box is to be recalculated from the column's cells.
		/// </summary>
		private readonly List<UltraGridColumnHeader> headersToRecalculate = new List<UltraGridColumnHeader>();

		public override void AfterCreateChildElements(UIElement parent)
		{
			HeaderUIElement header = parent as HeaderUIElement;
			UltraGridColumn column = header == null ? null : GetColumn(header);
			// Only bool columns get a header check box. GetColumn looks in band 0 only, so headers
			// of child bands are skipped.
			if (column == null || !column.DataType.Equals(typeof(bool)))
				return;

			// The check box is added only when the header has none. An existing one keeps its
			// state unless the header was marked for recalculation.
			CheckBoxUIElement checkBox = (CheckBoxUIElement)header.GetDescendant(typeof(CheckBoxUIElement));
			if (checkBox == null)
			{
				checkBox = new CheckBoxUIElement();
				checkBox.Enabled = header.Enabled;
				checkBox.Add(new CheckIndicatorUIElement());
				header.Add(checkBox);
				checkBox.CheckState = CalculateHeaderCheckBoxState(header);
			}
			else if (headersToRecalculate.Remove(column.Header))
			{
				// Remove both tests and clears the mark, so one ClearIndeterminateChecks call
				// causes one recalculation.
				checkBox.CheckState = CalculateHeaderCheckBoxState(header);
			}
		}

		/// <summary>
		/// Has the check box of the header recalculated from its column's cells when the header is created again.
		/// </summary>
		/// <param name="header">Header of a column whose cells changed.</param>
		public void ClearIndeterminateChecks(UltraGridColumnHeader header)
		{
			// Contains keeps each header in the list at most once. The mark stays until that
			// header's element is created again.
			if (header != null && !headersToRecalculate.Contains(header))
				headersToRecalculate.Add(header);
		}

		/// <summary>
		/// Gets the state of a header's check box from the cells of its column.
		/// </summary>
		/// <returns>Checked when every cell is checked, Unchecked when none is, otherwise Indeterminate.</returns>
		public static CheckState CalculateHeaderCheckBoxState(HeaderUIElement header)
		{
			UltraGridColumn column = GetColumn(header);
			UltraGrid grid = header.Control as UltraGrid;
			// With no rows the result is Unchecked, not Checked.
			if (column == null || grid == null || grid.Rows.Count == 0)
				return CheckState.Unchecked;

			int checkedCount = 0;
			for (int i = 0; i < grid.Rows.Count; i++)
			{
				object value = grid.Rows[i].Cells[column.Key].Value;
				// Null and non-bool values count as unchecked. For example, three top-level rows
				// holding true, null and true give Indeterminate.
				if (value is bool && (bool)value)
					checkedCount++;
			}
			return checkedCount == 0 ? CheckState.Unchecked
				: checkedCount == grid.Rows.Count ? CheckState.Checked : CheckState.Indeterminate;
		}

		private static UltraGridColumn GetColumn(HeaderUIElement header)
		{
			UltraGridColumnHeader columnHeader = header.GetContext(typeof(UltraGridColumnHeader)) as UltraGridColumnHeader;
			UltraGrid grid = header.Control as UltraGrid;
			if (columnHeader == null || grid == null)
				return null;
			foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
			{
				if (column.Header == columnHeader)
					return column;
			}
			return null;
		}
	}
}
