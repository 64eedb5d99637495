/*
 * Runs a popup that lists the payment reversal reasons. InitView stores the current code in state
 * and opens the modal window. InitialLoad then fills the grid and preselects that code.
 * OnSelectReason closes the window and returns the grid state.
 */
namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Lists the payment reversal reasons; Select closes the popup with the grid state, whose SelectedKey is
	///		the chosen reason code.
	/// </summary>
	public class NSFReturnReasonLookupApplet : ChildVisualApplet
	{
		private const string m_GRIDNAME = "gdReasonCodes";

		protected override string PageUrl => PagePath + "/NSFReturnReasonLookup.aspx";

		public Result InitView(string p_ReasonCode, bool p_ReturnedOnly)
		{
			// Stored here because InitialLoad runs only after the window opens and needs this code
			// to preselect its row.
			SaveStateValue("ReasonCode", p_ReasonCode);
			return OpenModalWindow(PageUrl, 500, 400, "Payment Reversal Reasons");
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			Grid grid = FindControl<Grid>(m_GRIDNAME);
			// Reasons are listed in code order from billing.reversalreason.
			result += grid.AddData(CurrentUser.GetProvider().Query("SELECT code, description FROM billing.reversalreason ORDER BY code"));
			result += grid.State.SelectRowByKey(GetStateValue("ReasonCode"), true);
			return result;
		}

		public Result OnSelectReason()
		{
			GridState state = GetControlValue(m_GRIDNAME) as GridState;
			// When no row is selected, the popup stays open and the call still succeeds.
			if (state == null || state.SelectedKey == null)
			{
				return Result.Success;
			}
			return CloseModalView(true, state);
		}
	}
}
