/*
 * Loads the payments of the batch whose key is in PaymentBatch into Payment objects, in paykey
 * order and leaving out paykey 1. It also gives their total, and appends DataSet tables of the
 * unposted or posted payments of any batch key. Load replaces what the list holds, and enumeration
 * walks the list from the last Load.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		The payments of one payment batch, in key order.
	/// </summary>
	public class PaymentCollection : Component, IPaymentCollection
	{
		private readonly List<IPayment> m_Payments = new List<IPayment>();

		/// <summary>
		/// Holds the batch key. It must be set before Load or GetTotalAmount is called.
		/// </summary>
		public int PaymentBatch { get; set; }

		public Result Load()
		{
			// Cleared first, so calling Load again does not duplicate the items.
			m_Payments.Clear();
			foreach (DataRow row in Provider.Query("SELECT * FROM billing.payment WHERE batchkey = @key AND paykey <> 1 ORDER BY paykey", "@key", PaymentBatch).Rows)
			{
				Payment payment = new Payment { User = User };
				payment.Fill(row);
				m_Payments.Add(payment);
			}
			return Result.Success;
		}

		public Result GetTotalAmount(ref double p_TotalAmount)
		{
			// coalesce gives 0 for a batch with no payments, and the sum comes back as a double.
			p_TotalAmount = Convert.ToDouble(Provider.Scalar("SELECT coalesce(sum(amount), 0) FROM billing.payment WHERE batchkey = @key AND paykey <> 1", "@key", PaymentBatch));
			return Result.Success;
		}

		public Result LoadUnPostedPaymentsforBatch(int p_BatchKey, ref DataSet p_Payments) => LoadByPostFlag(p_BatchKey, "N", ref p_Payments);

		public Result LoadPostedPaymentsforBatch(int p_BatchKey, ref DataSet p_Payments) => LoadByPostFlag(p_BatchKey, "Y", ref p_Payments);

		/// <summary>
		/// Matches the flag exactly, so payments with any other post flag appear in neither the
		/// unposted nor the posted table.
		/// </summary>
		private Result LoadByPostFlag(int p_BatchKey, string p_PostFlag, ref DataSet p_Payments)
		{
			// The table is appended to the DataSet that the caller passes in.
			p_Payments.Tables.Add(Provider.Query("SELECT * FROM billing.payment WHERE batchkey = @key AND paykey <> 1 AND postflag = @flag ORDER BY paykey",
				"@key", p_BatchKey, "@flag", p_PostFlag));
			return Result.Success;
		}

		public IEnumerator GetEnumerator() => m_Payments.GetEnumerator();
	}
}
