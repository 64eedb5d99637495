namespace Welririx.Billing
{
	/// <summary>
	///		Status of a payment batch. Stored as O open, C closed, V void, I inactive.
	/// </summary>
	public enum PaymentBatchStatus
	{
		Undefined,
		Batch_Open,
		Closed,
		Void,
		Inactive
	}
}
