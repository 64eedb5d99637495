namespace Welririx.Billing
{
	/// <summary>
	///		The cash drawer batch group of a payment batch (Cashiering).
	/// </summary>
	public class DrawerBatchGroup
	{
		public string Code { get; set; } = "";
	}
}
