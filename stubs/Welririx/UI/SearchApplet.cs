// Stand-in for the Welririx platform: the search applet (prefixed search fields, the search navigation bar,
// operatives turned into a parameterised WHERE through the common-ID map) and the info viewer applet
// (steps through the keys of the search that opened it).
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
	using Welririx.UI.Web.Controls;

	public abstract class SearchApplet : VisualApplet
	{
		public Result InitView(bool selectMode, string url) => SetViewPage(url);

		internal Controls.Grid ResultsGrid => ControlTree.All(Page).OfType<Controls.Grid>().FirstOrDefault();

		/// <summary>Search fields get their prefixes, and the search navigation bar is added.</summary>
		internal override void OnViewLoaded()
		{
			foreach (System.Web.UI.Control control in ControlTree.All(Page).ToList())
			{
				if (control is EditBox) control.ID = "SearchEdit_" + control.ID;
				else if (control is DropDownBox && !(control is RadioButtonGroup)) control.ID = "SearchCombo_" + control.ID;
			}
			NavigationBar bar = new NavigationBar { ID = "SearchDefaultNavBar" };
			bar.Controls.Add(new Button { ID = "SearchSearchButton", Text = "Search", Event = "PerformSearch" });
			bar.Controls.Add(new Button { ID = "SearchSelectButton", Text = "Select", Event = "SearchSelect" });
			bar.Controls.Add(new Button { ID = "SearchClearButton", Text = "Clear", Event = "ClearForm" });
			Page.Controls.AddAt(0, bar);
		}

		public virtual Result PerformSearch() => PerformSearchAddingWhereOps(new DBOperativeCollection());

		/// <summary>Returns the chosen row's key to the caller.</summary>
		public Result SearchSelect() => ResultsGrid?.State.SelectedKey == null ? Result.Success : CloseModalView(true, ResultsGrid.State.SelectedKey);

		/// <summary>Empties the search fields, puts the drop-downs back to their first item and empties the results.</summary>
		public virtual Result ClearForm()
		{
			foreach (System.Web.UI.Control control in ControlTree.All(Page))
			{
				if (control is EditBox box) box.Text = "";
				else if (control is DropDownBox list) list.Value = list.Items.FirstOrDefault()?.Value;
			}
			return ResultsGrid?.State.ClearData() ?? Result.Success;
		}

		/// <summary>Adds a condition for each filled search field that names a common ID, and fills the results grid.</summary>
		public Result PerformSearchAddingWhereOps(DBOperativeCollection operatives)
		{
			string family = operatives.OfType<IDOperativeByCommonID>().Select(o => o.ProductFamily).FirstOrDefault() ?? "Billing";
			foreach (EditBox box in ControlTree.All(Page).OfType<EditBox>().Where(b => !string.IsNullOrEmpty(b.DataMember)))
			{
				object value = box.Value;
				if (box.DataType == EditBoxType.Text && box.Text.Trim().Length > 0)
					operatives.Add(new IDOperativeByCommonID(family, box.DataMember, ComparisonOperator.Like, box.Text.Trim() + "%"));
				else if (box.DataType == EditBoxType.Numeric && (decimal)value != 0m)
					operatives.Add(new IDOperativeByCommonID(family, box.DataMember, ComparisonOperator.EqualTo, value));
				else if (box.DataType == EditBoxType.Date && value != null)
					operatives.Add(new IDOperativeByCommonID(family, box.DataMember, ComparisonOperator.EqualTo, value));
			}
			foreach (SearchRange range in ControlTree.All(Page).OfType<SearchRange>().Where(r => !string.IsNullOrEmpty(r.DataMember)))
			{
				List<EditBox> boxes = ControlTree.All(range).OfType<EditBox>().ToList();
				if (boxes.Count > 0 && boxes[0].Value is DateTime from)
					operatives.Add(new IDOperativeByCommonID(family, range.DataMember, ComparisonOperator.GreaterThanOrEqualTo, from));
				if (boxes.Count > 1 && boxes[1].Value is DateTime to)
					operatives.Add(new IDOperativeByCommonID(family, range.DataMember, ComparisonOperator.LessThanOrEqualTo, to.TimeOfDay == TimeSpan.Zero ? to.AddDays(1).AddSeconds(-1) : to));
			}

			Controls.Grid grid = ResultsGrid;
			if (grid == null) return ControlTree.NotFound("results grid");
			FamilyConfig config = AppServer.Current.ConfigContext.GetConfig(family);
			Func<string, string> column = id => config.ColumnOf(id) ?? throw new ArgumentException("No column for the common ID " + id + " in " + family + ".config");
			List<object> parameters = new List<object>();
			string where = operatives.Count == 0 ? "true" : operatives.Render(column, parameters, Concatinator.And);
			string select = string.Join(", ", grid.Columns.Select(c => (string.IsNullOrEmpty(c.DataMember) ? "NULL" : column(c.DataMember)) + " AS \"" + c.DataField + "\""));
			DataTable rows = CurrentUser.GetProvider().Query("SELECT " + select + " FROM " + config.SearchTable + " WHERE " + where
				+ " ORDER BY 1 LIMIT " + AppServer.Current.SysConfig.MaximumUnPagedLookups, parameters.ToArray());
			return grid.AddData(rows);
		}
	}

	public abstract class InfoViewerApplet : VisualApplet
	{
		private List<string> m_Keys = new List<string>();
		private int m_Index;

		/// <summary>The keys to step through: the rows of the search that opened the viewer, else the one key.</summary>
		protected Result InitInfoViewer(object key, string componentID)
		{
			string current = Converter.CastToString(key);
			SearchApplet search = ParentDelegate?.Applet as SearchApplet;
			m_Keys = search?.ResultsGrid?.State.Rows.Select(r => Converter.CastToString(r.Key)).ToList() ?? new List<string>();
			if (!m_Keys.Contains(current)) m_Keys = new List<string> { current };
			m_Index = m_Keys.IndexOf(current);
			return Result.Success;
		}

		public virtual Result InfoNextButtonClicked(object key, bool windowClosed) => Result.Success;
		public virtual Result InfoPreviousButtonClicked(object key, bool windowClosed) => Result.Success;

		/// <summary>The Next button: the neighbouring key, or null at the end.</summary>
		public Result InfoNext()
		{
			if (m_Index + 1 >= m_Keys.Count) return InfoNextButtonClicked(null, false);
			return InfoNextButtonClicked(m_Keys[++m_Index], false);
		}

		public Result InfoPrevious()
		{
			if (m_Index <= 0) return InfoPreviousButtonClicked(null, false);
			return InfoPreviousButtonClicked(m_Keys[--m_Index], false);
		}
	}
}
