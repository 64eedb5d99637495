namespace Welririx.Billing
{
	/// <summary>
	///		Posting state of a payment batch. Stored as N not posted, S selected (scheduled), P being posted,
	///		Y posted; DefaultValue and ReadyToVerify store N, and the post page's display names map to the same letters.
	/// </summary>
	public enum PaymentBatchPostFlag
	{
		NotPosted,
		Selected,
		Pending,
		Posted,
		DefaultValue,
		ReadyToVerify,
		Finished,
		Posting,
		NotReady,
		Error
	}
}
