/*
 * Holds the batches that PaymentBatch's list loads add to it. It also fills the tabs of the post
 * page: each Load method appends one table of closed batches to the caller's DataSet, filtered by
 * post flag and by whether the current user last modified the batch.
 */
namespace Welririx.Billing
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		Payment batches; the post page's loads return the columns that page reads.
	/// </summary>
	public class PaymentBatchCollection : Component, IPaymentBatchCollection
	{
		/// <summary>
		/// The aliases set the exact column names and cases the page reads, and only closed batches
		/// (status 'C') are selected.
		/// </summary>
		private const string m_POSTSELECT = "SELECT batchkey AS \"BatchKey\", batchno AS \"BatchNo\", batchdesc, postflag, batchct AS \"Batchct\", "
			+ "batchamt AS \"BatchAmt\", batctodttm AS \"BATCTODTTM\", src, modby AS \"modBy\", moddttm FROM billing.paymentbatch WHERE batchstatus = 'C' AND ";

		private readonly List<IPaymentBatch> m_Batches = new List<IPaymentBatch>();

		internal void Add(IPaymentBatch p_Batch) { m_Batches.Add(p_Batch); }

		public IEnumerator GetEnumerator() => m_Batches.GetEnumerator();

		private Result LoadPostTab(string p_Where, ref DataSet p_Batches)
		{
			// @user is passed even when the condition does not use it. Each call appends a further
			// table, so the order of the calls decides the table indexes.
			p_Batches.Tables.Add(Provider.Query(m_POSTSELECT + p_Where + " ORDER BY batchno", "@user", User.Name));
			return Result.Success;
		}

		public Result LoadClosedUnPostedPaymentBatches(ref DataSet p_Batches) => LoadPostTab("postflag = 'N'", ref p_Batches);

		/// <summary>
		/// S and P both count as pending here, and ownership is judged by modby, which
		/// SaveTaskSchedule sets to the user who scheduled the batch.
		/// </summary>
		public Result LoadClosedUnPostedPendingPaymentBatchesForCurrentUser(ref DataSet p_Batches) => LoadPostTab("postflag IN ('S', 'P') AND modby = @user", ref p_Batches);

		public Result LoadClosedUnPostedPendingPaymentBatchesForOtherUsers(ref DataSet p_Batches) => LoadPostTab("postflag IN ('S', 'P') AND modby <> @user", ref p_Batches);

		/// <summary>
		/// Only batches flagged S, that is scheduled, and last modified by the current user.
		/// </summary>
		public Result LoadClosedUnPostedScheduledPaymentBatchesForCurrentUser(ref DataSet p_Batches) => LoadPostTab("postflag = 'S' AND modby = @user", ref p_Batches);
	}
}
