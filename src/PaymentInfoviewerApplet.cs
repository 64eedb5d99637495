/*
 * Displays one payment in a modal window. SetDefaultValues registers a payment component under the
 * m_PAYMENT ID. InitView needs that registration to have run first: it loads the component by the
 * given key and opens the page only if loading succeeded.
 */
namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.UI.Web;

	/// <summary>
	///		Shows the stored fields of one payment, opened from the payment batch info viewer.
	/// </summary>
	public class PaymentInfoviewerApplet : ChildVisualApplet
	{
		private const string m_PAYMENT = "Payment";

		protected override string PageUrl => PagePath + "/PaymentInfoViewer.aspx";

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add(NewComponent<IPayment>(), m_PAYMENT);
			return result;
		}

		public override Result InitView(object p_PaymentKey)
		{
			IPayment payment = (IPayment)CompList.GetByID(m_PAYMENT);
			payment.PaymentKey = Converter.CastToInt(p_PaymentKey);
			Result result = payment.LoadByKey();
			if (result.IsSuccess)
			{
				// The window's result is added to the load result, so entries from both are
				// returned together.
				result += OpenModalWindow(PageUrl, 600, 400, "Payment Information");
			}
			return result;
		}
	}
}
