// Stand-in for the Welririx platform: the web controls that the views use. They derive from System.Web's
// controls; the stand-in host reads their values and raises their events.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>A control whose value the applet reads and sets.</summary>
	public interface IValueControl
	{
		object Value { get; set; }
		string DataMember { get; }
		string ChangeEvent { get; }
	}

	public enum EditBoxType { Text, Numeric, Date }

	public class EditBox : WebControl, IValueControl
	{
		public string Text { get; set; } = "";
		public EditBoxType DataType { get; set; }
		public bool Required { get; set; }
		public string Title { get; set; }
		public string DataMember { get; set; }
		public string ChangeEvent { get; set; }

		/// <summary>Text that the box's type cannot read; null when it reads.</summary>
		public string ParseError
		{
			get
			{
				if (Text.Trim().Length == 0) return null;
				if (DataType == EditBoxType.Numeric && !decimal.TryParse(Text, NumberStyles.Any, CultureInfo.InvariantCulture, out _)) return "a number";
				if (DataType == EditBoxType.Date && !DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) return "a date";
				return null;
			}
		}

		/// <summary>Text box: the text; numeric box: the number, 0 when empty; date box: the date, null when empty.</summary>
		public object Value
		{
			get
			{
				switch (DataType)
				{
					case EditBoxType.Numeric:
						decimal.TryParse(Text, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number);
						return number;
					case EditBoxType.Date:
						return DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? (object)date : null;
					default:
						return Text;
				}
			}
			set
			{
				if (value == null || value is DBNull || (value is DateTime date && date == DateTime.MinValue)) Text = "";
				else if (value is DateTime when) Text = when.ToString(when.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
				else if (value is IFormattable formattable) Text = formattable.ToString(null, CultureInfo.InvariantCulture);
				else Text = value.ToString();
			}
		}
	}

	public class CheckBox : WebControl, IValueControl
	{
		public bool Checked { get; set; }
		public string Text { get; set; }
		public string DataMember { get; set; }
		public string ChangeEvent { get; set; }

		public object Value
		{
			get => Checked;
			set => Checked = value is bool flag ? flag : string.Equals(Convert.ToString(value), "True", StringComparison.OrdinalIgnoreCase);
		}
	}

	public class DropDownItem : Control
	{
		public string Text { get; set; }
		public string Value { get; set; }
		public string ToolTip { get; set; }

		public DropDownItem() { }
		public DropDownItem(string text, string value, string toolTip) { Text = text; Value = value; ToolTip = toolTip; }
	}

	/// <summary>The items of a drop-down; they are its child controls.</summary>
	public class DropDownItemCollection : IEnumerable<DropDownItem>
	{
		private readonly Control m_Owner;
		public DropDownItemCollection(Control owner) { m_Owner = owner; }
		public void Add(DropDownItem item) { m_Owner.Controls.Add(item); }
		public IEnumerator<DropDownItem> GetEnumerator() => m_Owner.Controls.OfType<DropDownItem>().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class DropDownBox : WebControl, IValueControl
	{
		private string m_Selected;
		public string DataMember { get; set; }
		public string ChangeEvent { get; set; }
		public DropDownItemCollection Items { get; }

		public DropDownBox() { Items = new DropDownItemCollection(this); }

		/// <summary>The selected item's value; the first item until one is chosen.</summary>
		public object Value
		{
			get => m_Selected ?? Items.FirstOrDefault()?.Value;
			set
			{
				string text = Welririx.Core.Converter.CastToString(value);
				DropDownItem item = Items.FirstOrDefault(i => i.Value == text) ?? Items.FirstOrDefault(i => i.Text == text);
				m_Selected = item != null ? item.Value : text;
			}
		}
	}

	/// <summary>A set of choices of which one is chosen (radio buttons).</summary>
	public class RadioButtonGroup : DropDownBox { }

	public class Label : WebControl, IValueControl
	{
		public string Text { get; set; } = "";
		/// <summary>With an event name the label is a link that raises that applet event.</summary>
		public string Event { get; set; }
		public string Title { get; set; }
		public string DataMember { get; set; }
		string IValueControl.ChangeEvent => null;
		public object Value { get => Text; set => Text = Welririx.Core.Converter.CastToString(value); }
	}

	public class Button : WebControl
	{
		public string Text { get; set; }
		public string Event { get; set; }
		public bool ValidatesPageControls { get; set; }
	}

	public class GroupArea : WebControl
	{
		public string Title { get; set; }
	}

	public class GroupBox : GroupArea { }
	public class NavigationBar : WebControl { }
	public class SearchGridLayout : WebControl { }

	public class TextTemplate : WebControl
	{
		public string Format { get; set; }
		public string Text { get; set; }
	}

	public class HTMLComments : Label { }

	/// <summary>A from/to pair of date boxes (its first two edit boxes) searched on one common ID.</summary>
	public class SearchRange : WebControl
	{
		public string DataMember { get; set; }
		public string Title { get; set; }
	}

	/// <summary>Holds the user control that its Src names.</summary>
	public class UserControlContainer : WebControl
	{
		public string Src { get; set; }
	}

	public class TabPage : WebControl
	{
		public string Text { get; set; }
		public string Event { get; set; }
	}

	public class TabPane : WebControl
	{
		private TabPage m_Current;

		public IDictionary<string, TabPage> Pages => Controls.OfType<TabPage>().ToDictionary(p => p.ID);

		/// <summary>The shown page; the first page until another is chosen.</summary>
		public TabPage Current
		{
			get => m_Current ?? Controls.OfType<TabPage>().FirstOrDefault();
			set => m_Current = value;
		}
	}

	/// <summary>A view page. Commands added to it act on its controls at once.</summary>
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		public string FocusedControl { get; set; }
		public List<string> ValidationMessages { get; } = new List<string>();

		public Welririx.Core.Result AddCommand(Command command) => command.Apply(this);
	}

	public class InfoViewerPage : Page { }

	public abstract class Command
	{
		public abstract Welririx.Core.Result Apply(Page page);

		protected static Control Find(Page page, string id) => ControlTree.Find(page, id);
	}

	public class CmdSetControlValue : Command
	{
		private readonly string m_ID;
		private readonly object m_Value;
		public CmdSetControlValue(string id, object value) { m_ID = id; m_Value = value; }

		public override Welririx.Core.Result Apply(Page page)
		{
			if (!(Find(page, m_ID) is IValueControl control)) return ControlTree.NotFound(m_ID);
			control.Value = m_Value;
			return Welririx.Core.Result.Success;
		}
	}

	public class CmdSetFocus : Command
	{
		private readonly string m_ID;
		public CmdSetFocus(string id) { m_ID = id; }

		public override Welririx.Core.Result Apply(Page page)
		{
			page.FocusedControl = m_ID;
			return Welririx.Core.Result.Success;
		}
	}

	public class CmdSetControlAttribute : Command
	{
		private readonly string m_ID, m_Attribute;
		private readonly object m_Value;
		public CmdSetControlAttribute(string id, string attribute, object value) { m_ID = id; m_Attribute = attribute; m_Value = value; }

		public override Welririx.Core.Result Apply(Page page) => ControlTree.SetAttribute(Find(page, m_ID), m_ID, m_Attribute, m_Value);
	}

	/// <summary>Searches and changes the control tree of a view.</summary>
	public static class ControlTree
	{
		public static IEnumerable<Control> All(Control root)
		{
			if (root == null) yield break;
			foreach (Control child in root.Controls)
			{
				yield return child;
				foreach (Control inner in All(child)) yield return inner;
			}
		}

		public static Control Find(Control root, string id) => All(root).FirstOrDefault(c => c.ID == id);

		public static Welririx.Core.Result NotFound(string id) =>
			new Welririx.Core.Result(null, 3, Welririx.Core.ResultSeverity.Error, "No control " + id + " in the view.");

		/// <summary>Sets Enabled, Visible or Title from a bool or from "True"/"False".</summary>
		public static Welririx.Core.Result SetAttribute(Control control, string id, string attribute, object value)
		{
			if (control == null) return NotFound(id);
			if (attribute == "Title")
			{
				control.GetType().GetProperty("Title")?.SetValue(control, Welririx.Core.Converter.CastToString(value));
				return Welririx.Core.Result.Success;
			}
			bool flag = value is bool b ? b : string.Equals(Convert.ToString(value), "True", StringComparison.OrdinalIgnoreCase);
			if (attribute == "Visible") control.Visible = flag;
			else if (attribute == "Enabled" && control is WebControl web) web.Enabled = flag;
			return Welririx.Core.Result.Success;
		}
	}
}
