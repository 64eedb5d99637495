namespace Welririx.Billing
{
	/// <summary>
	///		A payment source (billing.paymentsource), found by its code.
	/// </summary>
	public class PaymentSource : CodeDescription, IPaymentSource
	{
		protected override string Table => "billing.paymentsource";
	}
}
