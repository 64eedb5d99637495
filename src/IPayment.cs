/*
 * Declares a single received payment: its keys, owning batch and account, amount, method and
 * status, with loading by key and deleting by key.
 */
namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	///		One payment received in a payment batch.
	/// </summary>
	public interface IPayment : IComponent
	{
		int PaymentKey { get; set; }
		int TraceNumber { get; set; }
		IPaymentBatch PaymentBatch { get; }
		PaymentAccount Account { get; }
		string AccountNumber { get; set; }
		DateTime ReceivedDate { get; set; }
		decimal Amount { get; set; }
		string Method { get; set; }
		string Status { get; set; }
		string PaymentStatus { get; }
		Result LoadByKey();
		Result Delete();
	}
}
