// Stand-in for the Welririx platform: DynamicGUI adds text templates and labels to a group area at run time.
namespace Welririx.UI.Web.Controls
{
	using System.Web.UI;
	using Welririx.Core;

	public class DynamicGUI
	{
		public enum ControlAlignment { Left, Top, Right }

		private readonly Control m_Root;
		private Control m_Parent;

		public DynamicGUI(Control root) { m_Root = root; m_Parent = root; }

		/// <summary>Later controls go into the control with this ID (or into the root when it has that ID).</summary>
		public void SetParent(string id)
		{
			m_Parent = m_Root.ID == id ? m_Root : ControlTree.Find(m_Root, id) ?? m_Root;
		}

		public Result AddTextTemplate(string id, string format, int width, bool visible)
		{
			m_Parent.Controls.Add(new TextTemplate { ID = id, Format = format, Visible = visible, Width = width });
			return Result.Success;
		}

		/// <summary>A label; with an event name it is a link that raises that applet event.</summary>
		public Result AddLabel(string id, string text, string eventName, bool visible, ControlAlignment alignment, bool wrap, int width, string toolTip)
		{
			m_Parent.Controls.Add(new Label { ID = id, Text = text, Event = string.IsNullOrEmpty(eventName) ? null : eventName, Visible = visible, Width = width, ToolTip = toolTip });
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls.CmdShowMessageBox
{
	public enum MessageBoxType { OK, Stop, Confirmation, Information }
	public enum MessageBoxButton { OK, YesNo }
}

namespace Welririx.UI.Web.Events
{
	using Welririx.Core;

	/// <summary>The callback that receives a message box's answer or a child applet's returned values.</summary>
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public class CmdShowMessageBox
	{
		public enum MessageBoxType { OK, OkOnly, YesNo, Information, InformationOk, ExclamationOkCancel }
		public enum MessageBoxButton { OK, Yes, No, YesNo }
	}

	public enum PageValidationMode { Always, AfterInitialLoad }

	/// <summary>A message box that waits for its answer.</summary>
	public class MessageBox
	{
		public string Text { get; set; }
		public System.Enum Type { get; set; }
		public string Title { get; set; }
		public Events.EventDelegate Callback { get; set; }
		public Applet Owner { get; set; }
	}
}
