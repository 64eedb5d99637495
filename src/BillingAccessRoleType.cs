namespace Welririx.Billing.BillingCommon
{
	/// <summary>
	///		Access IDs of the Billing roles that the payment batch pages check.
	/// </summary>
	public enum BillingAccessRoleType
	{
		BatchInformation = 8481,
		EditPaymentBatch = 8534
	}
}
