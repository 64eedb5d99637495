namespace Welririx.Billing
{
	using System.Collections;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		The payments of one payment batch.
	/// </summary>
	public interface IPaymentCollection : IComponent, IEnumerable
	{
		/// <summary>The key of the batch whose payments Load reads.</summary>
		int PaymentBatch { get; set; }
		Result Load();
		Result GetTotalAmount(ref double p_TotalAmount);
		Result LoadUnPostedPaymentsforBatch(int p_BatchKey, ref DataSet p_Payments);
		Result LoadPostedPaymentsforBatch(int p_BatchKey, ref DataSet p_Payments);
	}
}
