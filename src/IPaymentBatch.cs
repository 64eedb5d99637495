/*
 * Declares a payment batch's stored fields and the operations that load it, save it, check it and
 * schedule it for posting. Outputs other than the Result come back through ref parameters: the
 * payment count and amount, the config settings hashtable and the batch lists. The PaymentBatch
 * class implements it.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.BatchProcessing;
	using Welririx.Core.Business;

	/// <summary>
	///		A payment batch: a numbered group of received payments that is posted as one.
	/// </summary>
	public interface IPaymentBatch : IComponent
	{
		#region Fields
		int BatchKey { get; set; }
		string Number { get; set; }
		string Description { get; set; }
		DateTime FromDateTime { get; set; }
		DateTime ToDateTime { get; set; }
		IPaymentSource Source { get; }
		int BatchCount { get; set; }
		decimal BatchAmount { get; set; }
		PaymentBatchStatus BatchStatus { get; set; }
		PaymentBatchPostFlag PostStatus { get; set; }
		bool IsAutoPost { get; set; }
		bool IsReadyToPost { get; set; }
		bool IsBackOfficeBatch { get; set; }
		bool IsForDynamicPortal { get; set; }
		bool IsWaiveNewUnpaidPenalties { get; set; }
		Employee VoidedBy { get; set; }
		DateTime VoidedDate { get; set; }
		Employee PostedBy { get; set; }
		DateTime PostedDateTime { get; set; }
		BatchComment Comments { get; }
		DrawerBatchGroup DrawerBatchGroup { get; }
		ReversalReasonCode ReversalReasonCode { get; }
		TaskSchedule ScheduleId { get; }
		IPaymentCollection Payments { get; }
		/// <summary>
		/// In PaymentBatch this runs a count query each time it is read.
		/// </summary>
		int UnmatchedPaymentsCount { get; }
		/// <summary>
		/// In PaymentBatch this caps the rows the list loads return; zero or less means no limit.
		/// </summary>
		int MaxCollectionRecords { get; set; }
		#endregion

		#region Methods
		Result SetDefaultValues();
		Result Clear();
		Result Load();
		Result LoadByKey();
		Result LoadByID();
		Result Add();
		Result Update();
		/// <summary>
		/// Writes the number of payments and their total into the ref arguments. The amount comes
		/// back as a double.
		/// </summary>
		Result GetPaymentsCountAndAmount(ref int p_Count, ref double p_Amount);
		Result ValidatePaymentBatchToPost();
		/// <summary>
		/// Adds the attributes of the named config node to p_Settings, so the caller must pass a
		/// hashtable.
		/// </summary>
		Result GetBillingBatchManagerConfigInfo(string p_TaskNode, ref Hashtable p_Settings);
		Result SaveTaskSchedule(ArrayList p_BatchKeys);
		/// <summary>
		/// p_Reverse chooses between only resetting the payments' post flags and marking them
		/// reversed on p_ReversalDate.
		/// </summary>
		Result UnPostPaymentBatch(DateTime p_ReversalDate, bool p_Reverse);
		Result LoadAllPaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description);
		Result LoadOpenClosedPaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description);
		Result LoadActivePaymentBatches(ref IPaymentBatchCollection p_Batches, string p_Number, string p_Description);
		#endregion
	}
}
