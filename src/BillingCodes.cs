/*
 * Converts payment batch statuses, post flags and yes/no values to the one-letter codes stored in
 * billing.paymentbatch, and back again. For statuses the two directions mirror each other. For
 * post flags they do not: Pending and Posting both store "P" and read back as Pending, and Posted
 * and Finished both store "Y" and read back as Posted.
 */
namespace Welririx.Billing
{
	using System;

	/// <summary>
	///		The stored letters of the payment batch enums and yes/no fields.
	/// </summary>
	public static class BillingCodes
	{
		#region Batch status
		public static string ToCode(PaymentBatchStatus p_Status)
		{
			switch (p_Status)
			{
				case PaymentBatchStatus.Batch_Open: return "O";
				case PaymentBatchStatus.Closed: return "C";
				case PaymentBatchStatus.Void: return "V";
				case PaymentBatchStatus.Inactive: return "I";
				// Undefined stores an empty string, which ToBatchStatus reads back as Undefined.
				default: return "";
			}
		}

		public static PaymentBatchStatus ToBatchStatus(string p_Code)
		{
			switch (p_Code)
			{
				case "O": return PaymentBatchStatus.Batch_Open;
				case "C": return PaymentBatchStatus.Closed;
				case "V": return PaymentBatchStatus.Void;
				case "I": return PaymentBatchStatus.Inactive;
				default: return PaymentBatchStatus.Undefined;
			}
		}
		#endregion

		#region Post flag
		public static string ToCode(PaymentBatchPostFlag p_Flag)
		{
			switch (p_Flag)
			{
				case PaymentBatchPostFlag.Selected: return "S";
				case PaymentBatchPostFlag.Pending:
				case PaymentBatchPostFlag.Posting: return "P";
				case PaymentBatchPostFlag.Posted:
				case PaymentBatchPostFlag.Finished: return "Y";
				case PaymentBatchPostFlag.Error: return "E";
				// Every other flag stores "N". That includes NotPosted, DefaultValue,
				// ReadyToVerify and NotReady.
				default: return "N";
			}
		}

		public static PaymentBatchPostFlag ToPostFlag(string p_Code)
		{
			switch (p_Code)
			{
				case "S": return PaymentBatchPostFlag.Selected;
				case "P": return PaymentBatchPostFlag.Pending;
				case "Y": return PaymentBatchPostFlag.Posted;
				case "E": return PaymentBatchPostFlag.Error;
				// Any other letter reads as NotPosted, including "N", an empty string and unknown
				// letters.
				default: return PaymentBatchPostFlag.NotPosted;
			}
		}
		#endregion

		#region Yes / no
		public static string ToCode(bool p_Flag) => p_Flag ? "Y" : "N";

		/// <summary>
		/// Only the exact string "Y" is true. Convert.ToString gives "" for null and DBNull, so a
		/// missing value reads as false, and so does a lower-case "y".
		/// </summary>
		public static bool ToFlag(object p_Code) => Convert.ToString(p_Code) == "Y";
		#endregion
	}
}
