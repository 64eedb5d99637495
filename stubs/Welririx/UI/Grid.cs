// Stand-in for the Welririx platform: the grid control, its columns and its state (rows, selection,
// deletions), filled from a DataTable or a FreeFormPager.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Web.UI.WebControls;
	using Welririx.Core;
	using Welririx.Core.Data.Paging;

	public class GridColumn : WebControl
	{
		private string m_DataField;
		public string HeaderText { get; set; }
		/// <summary>The data column shown; the column's ID when not set.</summary>
		public string DataField { get => m_DataField ?? ID; set => m_DataField = value; }
		/// <summary>The common ID that the column stands for, such as "PaymentBatch.BatchKey".</summary>
		public string DataMember { get; set; }
		public bool HideAlways { get; set; }
	}

	public class Grid : WebControl, IValueControl
	{
		public Grid() { State = new GridState(this); }

		public GridState State { get; }
		/// <summary>The ID of the key column; the first column when not set.</summary>
		public string KeyColumn { get; set; }
		public bool CanAdd { get; set; }
		public bool CanDelete { get; set; }
		public bool CanEdit { get; set; }
		/// <summary>Applet event raised after a row is deleted (the key is in DeletedKeys).</summary>
		public string DeleteEvent { get; set; }
		/// <summary>Applet event raised by a row's link, with the row's key.</summary>
		public string LinkEvent { get; set; }
		public string DataMember { get; set; }
		string IValueControl.ChangeEvent => null;

		public List<GridColumn> Columns => Controls.OfType<GridColumn>().ToList();

		public object Value { get => State; set { } }

		public Result AddData(DataTable table) => State.AddData(table, false);
		public Result AddData(DataTable table, bool append) => State.AddData(table, append);
		public Result AddData(FreeFormPager pager) => State.AddData(pager);

		/// <summary>A DataTable, the first table of a DataSet, or a pager.</summary>
		public Result AddData(object data)
		{
			if (data is FreeFormPager pager) return State.AddData(pager);
			if (data is DataSet set) return State.AddData(set.Tables[0], false);
			return State.AddData((DataTable)data, false);
		}
	}

	public class GridState
	{
		private readonly Grid m_Grid;
		private readonly List<GridRow> m_Rows = new List<GridRow>();
		private FreeFormPager m_Pager;

		public GridState(Grid grid) { m_Grid = grid; }

		public List<GridColumn> Columns => m_Grid.Columns;
		public IList<GridRow> Rows => m_Rows.AsReadOnly();
		public List<GridRow> SelectedRows => m_Rows.Where(r => r.Selected).ToList();
		public object SelectedKey => SelectedRows.FirstOrDefault()?.Key;
		public List<object> DeletedKeys { get; } = new List<object>();
		public int? TotalRecordCount => m_Pager != null ? m_Pager.TotalCount() : m_Rows.Count;
		public bool CanAdd { get => m_Grid.CanAdd; set => m_Grid.CanAdd = value; }
		public bool CanDelete { get => m_Grid.CanDelete; set => m_Grid.CanDelete = value; }
		public bool CanEdit { get => m_Grid.CanEdit; set => m_Grid.CanEdit = value; }

		public Result AddData(DataTable table, bool append)
		{
			if (!append) { m_Rows.Clear(); m_Pager = null; }
			List<GridColumn> columns = Columns;
			string key = m_Grid.KeyColumn ?? columns.FirstOrDefault()?.ID;
			foreach (DataRow data in table.Rows)
				m_Rows.Add(new GridRow(columns, data, key));
			return Result.Success;
		}

		public Result AddData(FreeFormPager pager)
		{
			Result result = AddData(pager.Fetch(pager.CurrentPage), false);
			m_Pager = pager;
			return result;
		}

		public Result ClearData()
		{
			m_Rows.Clear();
			m_Pager = null;
			return Result.Success;
		}

		public Result Refresh(bool reload)
		{
			return m_Pager != null && reload ? AddData(m_Pager) : Result.Success;
		}

		/// <summary>Orders the rows by a column: through the pager when there is one, else in place.</summary>
		public Result Sort(string columnID, bool descending)
		{
			if (m_Pager != null)
			{
				m_Pager.CurrentSort = new[] { new SortField { Field = columnID, Direction = descending ? OrderByDirection.Descending : OrderByDirection.Ascending } };
				return AddData(m_Pager);
			}
			List<GridRow> sorted = (descending ? m_Rows.OrderByDescending(r => r.Cells[columnID].Value as IComparable) : m_Rows.OrderBy(r => r.Cells[columnID].Value as IComparable)).ToList();
			m_Rows.Clear();
			m_Rows.AddRange(sorted);
			return Result.Success;
		}

		public Result SelectRows(int from, int to)
		{
			for (int i = Math.Max(0, from); i <= to && i < m_Rows.Count; i++) m_Rows[i].Selected = true;
			return Result.Success;
		}

		public Result SelectRowByKey(object key, bool select)
		{
			foreach (GridRow row in m_Rows.Where(r => Converter.CastToString(r.Key) == Converter.CastToString(key)))
				row.Selected = select;
			return Result.Success;
		}

		public Result ClearSelections()
		{
			m_Rows.ForEach(r => r.Selected = false);
			return Result.Success;
		}

		public class GridCell
		{
			public object Value { get; set; }
		}

		public class GridCells
		{
			private readonly List<GridColumn> m_Columns;
			private readonly DataRow m_Data;

			public GridCells(List<GridColumn> columns, DataRow data) { m_Columns = columns; m_Data = data; }

			/// <summary>By column ID, by the column's common ID, or by the data column's name.</summary>
			public GridCell this[string name]
			{
				get
				{
					GridColumn column = m_Columns.FirstOrDefault(c => c.ID == name) ?? m_Columns.FirstOrDefault(c => c.DataMember == name);
					string field = column != null ? column.DataField : name;
					return new GridCell { Value = m_Data.Table.Columns.Contains(field) ? m_Data[field] : null };
				}
			}

			public GridCell this[int index] => this[m_Columns[index].ID];
		}

		public class GridRow
		{
			public GridCells Cells { get; }
			public object Key { get; }
			public bool Selected { get; set; }

			public GridRow(List<GridColumn> columns, DataRow data, string keyColumn)
			{
				Cells = new GridCells(columns, data);
				Key = keyColumn == null ? null : Cells[keyColumn].Value;
			}
		}
	}
}
