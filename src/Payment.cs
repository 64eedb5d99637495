/*
 * Holds a single billing.payment row, loaded by PaymentKey or deleted by it. Fill copies a row's
 * columns into the fields, and PaymentCollection uses it to build its items. The batch and the
 * account are created on first use and get only their keys from Fill, not their other data.
 */
namespace Welririx.Billing
{
	using System;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		A payment (billing.payment).
	/// </summary>
	public class Payment : Component, IPayment
	{
		#region Fields
		private PaymentBatch m_PaymentBatch;
		private PaymentAccount m_Account;
		#endregion

		#region Properties
		public int PaymentKey { get; set; }
		public int TraceNumber { get; set; }
		/// <summary>
		/// Created on first access with this payment's User. Until LoadByKey is called on it, only
		/// BatchKey is set, by Fill.
		/// </summary>
		public IPaymentBatch PaymentBatch => m_PaymentBatch ?? (m_PaymentBatch = new PaymentBatch { User = User });
		public PaymentAccount Account => m_Account ?? (m_Account = new PaymentAccount { User = User });
		public string AccountNumber { get; set; } = "";
		public DateTime ReceivedDate { get; set; }
		public decimal Amount { get; set; }
		public string Method { get; set; } = "";
		public string Status { get; set; } = "";
		public string PaymentStatus => Status;
		#endregion

		#region Methods
		internal void Fill(DataRow p_Row)
		{
			// The columns are cast directly, so the row must hold every one of them with a value
			// of the expected type.
			PaymentKey = Convert.ToInt32(p_Row["paykey"]);
			TraceNumber = Convert.ToInt32(p_Row["traceno"]);
			PaymentBatch.BatchKey = Convert.ToInt32(p_Row["batchkey"]);
			Account.AccountKey = Convert.ToInt32(p_Row["accountkey"]);
			AccountNumber = (string)p_Row["accountnumber"];
			ReceivedDate = (DateTime)p_Row["recddttm"];
			Amount = (decimal)p_Row["amount"];
			Method = (string)p_Row["method"];
			Status = (string)p_Row["status"];
		}

		public Result LoadByKey()
		{
			DataTable rows = Provider.Query("SELECT * FROM billing.payment WHERE paykey = @key", "@key", PaymentKey);
			if (rows.Rows.Count == 0)
				return new Result(this, 100, ResultSeverity.Information, "No payment " + PaymentKey + ".");
			Fill(rows.Rows[0]);
			return Result.Success;
		}

		public Result Delete()
		{
			// Execute returns the number of rows deleted; zero means the key was not found, which
			// is reported as error code 100.
			if (Provider.Execute("DELETE FROM billing.payment WHERE paykey = @key", "@key", PaymentKey) == 0)
				return new Result(this, 100, ResultSeverity.Error, "Payment " + PaymentKey + " was not found to delete.");
			return Result.Success;
		}
		#endregion
	}
}
