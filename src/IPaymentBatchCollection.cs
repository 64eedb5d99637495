namespace Welririx.Billing
{
	using System.Collections;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		A list of payment batches, and the result sets of the post page's tabs.
	/// </summary>
	public interface IPaymentBatchCollection : IComponent, IEnumerable
	{
		Result LoadClosedUnPostedPaymentBatches(ref DataSet p_Batches);
		Result LoadClosedUnPostedPendingPaymentBatchesForCurrentUser(ref DataSet p_Batches);
		Result LoadClosedUnPostedPendingPaymentBatchesForOtherUsers(ref DataSet p_Batches);
		Result LoadClosedUnPostedScheduledPaymentBatchesForCurrentUser(ref DataSet p_Batches);
	}
}
