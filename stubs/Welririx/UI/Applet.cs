// Stand-in for the Welririx platform: the applet bases. An applet is created by moniker, sets its defaults,
// names its view in InitView, loads its data in InitialLoad and answers events; AppletHost drives it.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Web.UI;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class ViewContext
	{
		/// <summary>The ID of the control that raised the event (a tab pane for a tab click).</summary>
		public string SourceID { get; set; }
		public object Session { get; } = new object();
	}

	/// <summary>Who called an applet, and what to call back when it closes.</summary>
	public class AppletDelegate
	{
		public string Moniker { get; set; }
		public Applet Applet { get; set; }
		public EventDelegate Callback { get; set; }
	}

	public abstract class Applet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		public AppletHost Host { get; internal set; }
		public string Moniker { get; internal set; }
		public AppletDelegate ParentDelegate { get; internal set; }
		public Controls.Page Page { get; internal set; }
		public string ViewUrl { get; private set; }
		public string WindowTitle { get; private set; }
		public CompList CompList { get; } = new CompList();
		public ViewContext VContext { get; } = new ViewContext();
		public PageValidationMode PageValidationMode { get; set; }
		public bool IsClean { get; set; }

		protected virtual string PageUrl => null;
		protected string PagePath => AppServer.Current.PagePath;
		public User CurrentUser => AppServer.Current.CurrentUser;
		public AppServer ServerApplication => AppServer.Current;
		public StringTable Strings => AppServer.Current.Strings;

		#region lifecycle
		protected virtual Result SetDefaultValues() => Result.Success;
		public virtual Result InitView() => Result.Success;
		public virtual Result InitView(object key) => Result.Success;
		protected virtual Result InitialLoad() => Result.Success;
		protected virtual void CleanUpStateSettings() { }
		public virtual Result DefaultClearRule() => Result.Success;
		public virtual Result DefaultSaveRule() => Result.Success;

		internal Result RunSetDefaultValues() => SetDefaultValues();
		internal Result RunInitialLoad() => InitialLoad();
		internal void RunCleanUp() => CleanUpStateSettings();
		internal virtual void OnViewLoaded() { }
		#endregion

		#region views and windows
		protected Result SetViewPage(string url)
		{
			ViewUrl = url;
			return Result.Success;
		}

		protected Result OpenWindow(string url, int width, int height) => SetViewPage(url);

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			WindowTitle = title;
			return SetViewPage(url);
		}

		public Result CloseView() => Host.Close(this, new object[0]);
		public Result CloseModalView() => Host.Close(this, new object[0]);
		public Result CloseModalView(bool accepted, params object[] values) => Host.Close(this, values);

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args) => Host.Start(moniker, this, callback, args ?? new object[] { null });

		/// <summary>Loads a user control into a tab page; the pane's other pages are emptied, as a round trip would.</summary>
		protected Result FillTab(string paneID, string pageID, string url)
		{
			TabPane pane = FindControl(paneID) as TabPane;
			if (pane == null || !pane.Pages.ContainsKey(pageID)) return ControlTree.NotFound(paneID + "/" + pageID);
			foreach (TabPage each in pane.Pages.Values) each.Controls.Clear();
			pane.Pages[pageID].Controls.Add(ViewLoader.Load(Path.Combine(AppServer.Current.ViewsFolder, Path.GetFileName(url))));
			pane.Current = pane.Pages[pageID];
			return Result.Success;
		}
		#endregion

		#region components and state
		public object NewComponent(string moniker) => AppServer.Current.NewComponent(moniker, CurrentUser);
		public object NewComponent(string moniker, User user) => AppServer.Current.NewComponent(moniker, user);
		public T NewComponent<T>() where T : class => AppServer.Current.NewComponent<T>();

		public void SaveStateValue(string key, object value) { m_State[key] = value; }
		public object GetStateValue(string key) => m_State.TryGetValue(key, out object value) ? value : null;
		public T GetStateValue<T>(string key) => GetStateValue(key) is T value ? value : default(T);
		public void ClearStateValue(string key) { m_State.Remove(key); }
		#endregion

		#region controls
		public Control FindControl(string id) => ControlTree.Find(Page, id);
		public T FindControl<T>(string id) where T : class => FindControl(id) as T;

		private IValueControl FindValueControl(Func<string, bool> idMatches) =>
			ControlTree.All(Page).OfType<IValueControl>().FirstOrDefault(c => ((Control)c).ID != null && idMatches(((Control)c).ID));

		/// <summary>The ID of the control whose ID ends with id; id itself when there is none.</summary>
		public string GetDecoratedName(string id) => ControlTree.All(Page).FirstOrDefault(c => c.ID != null && c.ID.EndsWith(id))?.ID ?? id;

		public object GetControlValue(string id) => FindValueControl(c => c == id)?.Value;
		public object GetControlValueContaining(string part) => FindValueControl(c => c.Contains(part))?.Value;
		public T GetControlValContaining<T>(string part) => GetControlValueContaining(part) is T value ? value : default(T);

		private static Result SetValue(IValueControl control, string id, object value)
		{
			if (control == null) return ControlTree.NotFound(id);
			control.Value = value;
			return Result.Success;
		}

		public Result SetControlValue(string id, object value) => SetValue(FindValueControl(c => c == id), id, value);
		public Result SetControlValueContaining(string part, object value) => SetValue(FindValueControl(c => c.Contains(part)), part, value);
		public Result SetControlAttribute(string id, string attribute, object value) => ControlTree.SetAttribute(FindControl(id), id, attribute, value);
		public Result SetControlAttribute(string id, string attribute, string clientAttribute, object value) => SetControlAttribute(id, attribute, value);

		/// <summary>False, with a message per control, when a required box is empty or a typed box holds text it cannot read.</summary>
		public bool ValidatePageControls()
		{
			Page.ValidationMessages.Clear();
			foreach (EditBox box in ControlTree.All(Page).OfType<EditBox>().Where(b => b.Visible))
			{
				string name = box.Title ?? box.ID;
				if (box.Required && box.Text.Trim().Length == 0) Page.ValidationMessages.Add(name + " is required.");
				else if (box.ParseError != null) Page.ValidationMessages.Add(name + " must be " + box.ParseError + ".");
			}
			return Page.ValidationMessages.Count == 0;
		}
		#endregion

		#region message boxes
		public Result OpenMessageBox(string text, Enum type, EventDelegate callback = null, Enum defaultButton = null)
		{
			Host.Boxes.Add(new MessageBox { Text = text, Type = type, Callback = callback, Owner = this });
			return Result.Success;
		}

		public Result OpenMessageBox(string text, Enum type, int width, int height, bool modal, string title, string icon)
		{
			Host.Boxes.Add(new MessageBox { Text = text, Type = type, Title = title, Owner = this });
			return Result.Success;
		}
		#endregion
	}

	public abstract class VisualApplet : Applet { }

	public abstract class ChildVisualApplet : VisualApplet { }
}
