namespace Welririx.Billing
{
	/// <summary>
	///		The comments of a payment batch.
	/// </summary>
	public class BatchComment
	{
		public string Text { get; set; } = "";
	}
}
