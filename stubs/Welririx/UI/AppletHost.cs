// Stand-in for the Welririx platform: the host that a web server would be. It opens applets by moniker,
// loads their views, binds controls to components, raises events, keeps message boxes, and prints a view.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Threading;
	using System.Web;
	using System.Web.UI;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class AppletHost
	{
		public List<Applet> Stack { get; } = new List<Applet>();
		public List<MessageBox> Boxes { get; } = new List<MessageBox>();
		/// <summary>The failures of the last command.</summary>
		public List<string> Errors { get; } = new List<string>();
		public Applet Current => Stack.LastOrDefault();

		public AppletHost()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
		}

		#region lifecycle
		internal Result Start(string moniker, Applet parent, EventDelegate callback, object[] args)
		{
			Type type = AppServer.FindType(moniker);
			if (type == null || !typeof(Applet).IsAssignableFrom(type))
				return new Result(parent, 4, ResultSeverity.Error, "There is no applet " + moniker + ".");
			Applet applet = (Applet)Activator.CreateInstance(type);
			applet.Host = this;
			applet.Moniker = moniker;
			applet.ParentDelegate = new AppletDelegate { Moniker = parent?.Moniker ?? "", Applet = parent, Callback = callback };
			Stack.Add(applet);

			Result result = applet.RunSetDefaultValues();
			if (result.IsSuccess) result += InvokeInitView(applet, args);
			if (applet.ViewUrl == null || result.HasFailed)
			{
				Stack.Remove(applet);
				return result;
			}
			Control view = ViewLoader.Load(Path.Combine(AppServer.Current.ViewsFolder, Path.GetFileName(applet.ViewUrl)));
			if (!(view is Controls.Page page))
			{
				page = new Controls.Page();
				page.Controls.Add(view);
			}
			applet.Page = page;
			applet.OnViewLoaded();
			result += Guard(applet.RunInitialLoad);
			Pull(applet, null);
			foreach (TabPane pane in ControlTree.All(page).OfType<TabPane>().ToList())
				if (pane.Current != null && Stack.Contains(applet)) result += RaiseTab(applet, pane, pane.Current);
			return result;
		}

		/// <summary>The InitView whose parameters fit the arguments, the most derived first.</summary>
		private static Result InvokeInitView(Applet applet, object[] args)
		{
			MethodInfo method = applet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.Where(m => m.Name == "InitView" && m.GetParameters().Length == args.Length)
				.OrderByDescending(m => Depth(m.DeclaringType))
				.FirstOrDefault();
			if (method == null) return new Result(applet, 5, ResultSeverity.Error, applet.Moniker + " has no InitView for " + args.Length + " argument(s).");
			return Guard(() => (Result)method.Invoke(applet, Convert(args, method.GetParameters())));
		}

		private static int Depth(Type type) => type == null ? 0 : 1 + Depth(type.BaseType);

		private static object[] Convert(object[] args, ParameterInfo[] parameters)
		{
			return args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a) ? a
				: System.Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
		}

		internal Result Close(Applet applet, object[] values)
		{
			applet.RunCleanUp();
			Stack.Remove(applet);
			AppletDelegate parent = applet.ParentDelegate;
			if (parent.Callback != null && Stack.Contains(parent.Applet))
				return Call(parent.Applet, () => parent.Callback(values));
			return Result.Success;
		}
		#endregion

		#region events and binding
		private static Result Guard(Func<Result> action)
		{
			try
			{
				return action();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
				return ex is ResultException failure ? failure.Result : new Result(null, -1, ResultSeverity.Error, ex.GetType().Name + ": " + ex.Message);
			}
		}

		/// <summary>Runs an applet's code between binding: control values into components before, changed component values back after.</summary>
		private Result Call(Applet applet, Func<Result> action)
		{
			Dictionary<IValueControl, object> before = Push(applet);
			Result result = Guard(action);
			if (Stack.Contains(applet)) Pull(applet, before);
			return result;
		}

		/// <summary>Raises an applet event: a public method of that name, given the arguments.</summary>
		public Result Raise(Applet applet, string eventName, params object[] args)
		{
			MethodInfo method = applet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == eventName)
				.OrderByDescending(m => m.GetParameters().Length == args.Length).FirstOrDefault();
			if (method == null) return new Result(applet, 6, ResultSeverity.Error, applet.Moniker + " has no event " + eventName + ".");
			ParameterInfo[] parameters = method.GetParameters();
			object[] call = parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]) ? new object[] { args }
				: Convert(args.Take(parameters.Length).ToArray(), parameters);
			return Call(applet, () => (Result)method.Invoke(applet, call));
		}

		private Result RaiseTab(Applet applet, TabPane pane, TabPage page)
		{
			pane.Current = page;
			applet.VContext.SourceID = pane.ID;
			return page.Event == null ? Result.Success : Raise(applet, page.Event, page.ID);
		}

		private static IEnumerable<IValueControl> Bound(Applet applet) =>
			ControlTree.All(applet.Page).OfType<IValueControl>().Where(c => !string.IsNullOrEmpty(c.DataMember) && applet.CompList.GetByID(c.DataMember.Split('.')[0]) != null);

		/// <summary>Finds the object and property that a member path such as "PaymentBatch.Comments.Text" names.</summary>
		private static bool Resolve(Applet applet, string path, out object owner, out PropertyInfo property)
		{
			string[] parts = path.Split('.');
			owner = applet.CompList.GetByID(parts[0]);
			property = null;
			for (int i = 1; i < parts.Length && owner != null; i++)
			{
				property = owner.GetType().GetProperty(parts[i]);
				if (property == null) return false;
				if (i < parts.Length - 1) owner = property.GetValue(owner);
			}
			return owner != null && property != null;
		}

		private static Dictionary<IValueControl, object> Push(Applet applet)
		{
			Dictionary<IValueControl, object> written = new Dictionary<IValueControl, object>();
			if (applet.Page == null) return written;
			foreach (IValueControl control in Bound(applet))
			{
				if (!Resolve(applet, control.DataMember, out object owner, out PropertyInfo property)) continue;
				if (property.CanWrite) property.SetValue(owner, ToProperty(control.Value, property.PropertyType, property.GetValue(owner)));
				written[control] = property.GetValue(owner);
			}
			return written;
		}

		private static void Pull(Applet applet, Dictionary<IValueControl, object> before)
		{
			if (applet.Page == null) return;
			foreach (IValueControl control in Bound(applet))
			{
				if (!Resolve(applet, control.DataMember, out object owner, out PropertyInfo property)) continue;
				object value = property.GetValue(owner);
				if (before == null || !before.ContainsKey(control) || !Equals(before[control], value))
					control.Value = value is Enum ? value.ToString() : value;
			}
		}

		private static object ToProperty(object value, Type type, object current)
		{
			if (type == typeof(string)) return Converter.CastToString(value);
			if (type == typeof(int)) return Converter.CastToInt(value);
			if (type == typeof(double)) return Converter.CastToDouble(value);
			if (type == typeof(decimal)) return (decimal)Converter.CastToDouble(value);
			if (type == typeof(bool)) return value is bool flag ? flag : Converter.CastToString(value) == "True";
			if (type == typeof(DateTime)) return value is DateTime date ? date : DateTime.MinValue;
			if (type.IsEnum) return Enum.IsDefined(type, Converter.CastToString(value)) ? Enum.Parse(type, Converter.CastToString(value)) : current;
			return current;
		}
		#endregion

		#region commands
		private Result Record(Result result)
		{
			Errors.AddRange(result.Entries.Where(e => e.IsFailure).Select(e => e.Description));
			return result;
		}

		private Control Find(string id) =>
			Current == null ? null : ControlTree.Find(Current.Page, id) ?? ControlTree.All(Current.Page).FirstOrDefault(c => c.ID != null && c.ID.EndsWith(id));

		private Result Missing(string id) => Record(new Result(null, 3, ResultSeverity.Error, Current == null ? "No applet is open." : "No control " + id + " in the view."));

		/// <summary>Opens an applet; a name without a dot is taken from Welririx.Billing.</summary>
		public Result Open(string name, params object[] args)
		{
			Errors.Clear();
			return Record(Guard(() => Start(name.Contains(".") ? name : "Welririx.Billing." + name, null, null, args)));
		}

		/// <summary>Types a value into a control, which leaves the view with unsaved changes, and raises its change event.</summary>
		public Result Set(string id, string value)
		{
			Errors.Clear();
			if (!(Find(id) is IValueControl control)) return Missing(id);
			if (control is EditBox box) box.Text = value;
			else control.Value = value;
			Current.IsClean = false;
			return string.IsNullOrEmpty(control.ChangeEvent) ? Result.Success : Record(Raise(Current, control.ChangeEvent));
		}

		/// <summary>Clicks a button, a link label, a tab or a grid row's link.</summary>
		public Result Click(string id, string argument = null)
		{
			Errors.Clear();
			Control control = Find(id);
			Applet applet = Current;
			switch (control)
			{
				case TabPage page:
					return Record(RaiseTab(applet, (TabPane)page.Parent, page));
				case Button button when button.Event != null:
					applet.VContext.SourceID = button.ID;
					return Record(Raise(applet, button.Event));
				case Controls.Label label when label.Event != null:
					applet.VContext.SourceID = label.ID;
					return Record(Raise(applet, label.Event));
				case Controls.Grid grid when grid.LinkEvent != null:
					applet.VContext.SourceID = grid.ID;
					return Record(Raise(applet, grid.LinkEvent, argument));
				default:
					return Missing(id);
			}
		}

		public Result Select(string gridID, params string[] keys)
		{
			Errors.Clear();
			if (!(Find(gridID) is Controls.Grid grid)) return Missing(gridID);
			grid.State.ClearSelections();
			foreach (string key in keys) grid.State.SelectRowByKey(key, true);
			return Result.Success;
		}

		public Result Delete(string gridID, string key)
		{
			Errors.Clear();
			if (!(Find(gridID) is Controls.Grid grid) || grid.DeleteEvent == null) return Missing(gridID);
			grid.State.DeletedKeys.Clear();
			grid.State.DeletedKeys.Add(key);
			return Record(Raise(Current, grid.DeleteEvent));
		}

		public Result Sort(string gridID, string columnID, bool descending)
		{
			Errors.Clear();
			if (!(Find(gridID) is Controls.Grid grid)) return Missing(gridID);
			return Record(Guard(() => grid.State.Sort(columnID, descending)));
		}

		/// <summary>Answers the open message box; its callback gets the answer.</summary>
		public Result Answer(string answer)
		{
			Errors.Clear();
			MessageBox box = Boxes.FirstOrDefault();
			if (box == null) return Record(new Result(null, 7, ResultSeverity.Error, "No message box is open."));
			Boxes.Remove(box);
			if (box.Callback == null || !Stack.Contains(box.Owner)) return Result.Success;
			return Record(Call(box.Owner, () => box.Callback(answer)));
		}

		public Result Close()
		{
			Errors.Clear();
			return Current == null ? Missing("") : Record(Close(Current, new object[0]));
		}
		#endregion

		#region show
		/// <summary>What the current view shows: title, visible controls with their values, grids, the message box, validation, focus, errors.</summary>
		public string Show()
		{
			StringBuilder text = new StringBuilder();
			Applet applet = Current;
			if (applet == null) text.AppendLine("(no applet open)");
			else
			{
				text.AppendLine("== " + (applet.Page.HeaderTitle ?? applet.WindowTitle ?? applet.Moniker) + " ==");
				ShowChildren(applet.Page, text);
				foreach (string message in applet.Page.ValidationMessages) text.AppendLine("invalid: " + message);
				if (applet.Page.FocusedControl != null) text.AppendLine("focus: " + applet.Page.FocusedControl);
			}
			foreach (MessageBox box in Boxes) text.AppendLine("message (" + box.Type + "): " + box.Text);
			foreach (string error in Errors) text.AppendLine("error: " + error);
			return text.ToString();
		}

		private static string Plain(string html) => HttpUtility.HtmlDecode(html ?? "").Replace('\u00A0', ' ').Trim();

		private static void ShowChildren(Control parent, StringBuilder text)
		{
			foreach (Control control in parent.Controls)
			{
				if (!control.Visible || control is GridColumn || control is DropDownItem) continue;
				string state = control is System.Web.UI.WebControls.WebControl web && !web.Enabled ? " (disabled)" : "";
				switch (control)
				{
					case TabPane pane:
						text.AppendLine("tabs " + pane.ID + ": " + string.Join(" ", pane.Pages.Values.Select(p => p == pane.Current ? "[" + p.ID + "]" : p.ID)));
						if (pane.Current != null) ShowChildren(pane.Current, text);
						continue;
					case Controls.Grid grid:
						ShowGrid(grid, text);
						continue;
					case EditBox box:
						text.AppendLine(box.ID + ": " + box.Text + state);
						break;
					case Controls.CheckBox check:
						text.AppendLine(check.ID + ": [" + (check.Checked ? "x" : " ") + "]" + state);
						break;
					case DropDownBox list:
						text.AppendLine(list.ID + ": " + list.Value + state + " {" + string.Join(", ", list.Items.Select(i => i.Text + "=" + i.Value)) + "}");
						break;
					case Controls.Label label when Plain(label.Text).Length > 0:
						text.AppendLine((label.Event != null ? "link " : "") + label.ID + ": " + Plain(label.Text));
						break;
					case Controls.Button button:
						text.AppendLine("button " + button.ID + ": " + button.Text + state);
						break;
					case GroupArea area when !string.IsNullOrEmpty(area.Title):
						text.AppendLine("-- " + area.Title + " --");
						break;
				}
				ShowChildren(control, text);
			}
		}

		private static string Cell(object value) =>
			value is DateTime date ? date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Plain(Converter.CastToString(value));

		private static void ShowGrid(Controls.Grid grid, StringBuilder text)
		{
			List<GridColumn> columns = grid.Columns.Where(c => c.Visible && !c.HideAlways).ToList();
			text.AppendLine("grid " + grid.ID + ": " + grid.State.Rows.Count + " row(s)" + (grid.CanDelete ? " (rows can be deleted)" : ""));
			text.AppendLine("  key | " + string.Join(" | ", columns.Select(c => c.HeaderText ?? c.ID)));
			foreach (GridState.GridRow row in grid.State.Rows)
				text.AppendLine((row.Selected ? "* " : "  ") + Cell(row.Key) + " | " + string.Join(" | ", columns.Select(c => Cell(row.Cells[c.ID].Value))));
		}
		#endregion
	}
}
