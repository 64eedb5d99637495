namespace Welririx.Billing
{
	/// <summary>
	///		A payment reversal reason (billing.reversalreason), found by its code.
	/// </summary>
	public class ReversalReasonCode : CodeDescription
	{
		protected override string Table => "billing.reversalreason";
	}
}
