namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.UI.Web;

	/// <summary>
	///		Shows the account that a payment is for, opened from the payment batch info viewer.
	/// </summary>
	public class AccountInformationViewerApplet : ChildVisualApplet
	{
		private const string m_ACCOUNT = "Account";

		protected override string PageUrl => PagePath + "/AccountInformationViewer.aspx";

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add(NewComponent<PaymentAccount>(), m_ACCOUNT);
			return result;
		}

		public override Result InitView(object p_AccountKey)
		{
			PaymentAccount account = (PaymentAccount)CompList.GetByID(m_ACCOUNT);
			account.AccountKey = Converter.CastToInt(p_AccountKey);
			Result result = account.LoadByKey();
			if (result.IsSuccess)
			{
				result += OpenModalWindow(PageUrl, 600, 300, "Account Information");
			}
			return result;
		}
	}
}
