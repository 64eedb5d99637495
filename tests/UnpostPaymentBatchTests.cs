/*
 * Covers unposting a posted payment batch from its info viewer and directly, both with and without
 * reversing its payments. It also exercises the payment and account viewers and the reversal
 * reason lookup. The constructor seeds one posted batch holding two posted payments that total 30.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
	public class UnpostPaymentBatchTests : BillingTest
	{
		private readonly int m_Batch;

		public UnpostPaymentBatchTests()
		{
			m_Batch = Batch("B1001", "C", "Y", count: 2, amount: 30);
			// There is no WHERE clause, so every batch gets the posted time and user, and only one
			// batch exists.
			Db.Execute("UPDATE billing.paymentbatch SET posteddttm = '2026-12-01 09:30', postedby = 'Sam Poster'");
			Payment(501, m_Batch, 20, post: "Y");
			Payment(502, m_Batch, 10, post: "Y");
		}

		/// <summary>
		/// Reads one column from the single batch row.
		/// </summary>
		private object Batched(string column) => Scalar("SELECT " + column + " FROM billing.paymentbatch");

		[Fact]
		public void UnpostFromTheViewerReversesThePayments()
		{
			Ok(Host.Open("PaymentBatchInfoViewerApplet", m_Batch.ToString()));
			Ok(Host.Click("lblUnPostPayment"));
			Assert.Equal("B1001", Value("ebPaymentBatch"));
			// 30 is the sum of the two payments, 20 and 10.
			Assert.Equal("30", Value("ebPaymentsAmount"));
			Assert.Equal(2, Grid("gdPaymentInformation").Rows.Count);

			Ok(Host.Click("btnUnpost"));
			Assert.StartsWith("Do you want to reverse the payments", Message);
			// Yes marks both payments REVERS and unposted, and clears the batch's post flag and
			// posted time. It then returns to the viewer, which now reads Not Ready to Post.
			Ok(Host.Answer("Yes"));
			Assert.Equal(2L, Scalar("SELECT count(*) FROM billing.payment WHERE status = 'REVERS' AND postflag = 'N'"));
			Assert.Equal("N", Batched("postflag"));
			Assert.Null(Batched("posteddttm"));
			Assert.Equal("The payment batch was unposted.", Message);
			Assert.Equal("Payment Batch InfoViewer", Host.Current.Page.HeaderTitle);
			Assert.Contains("lblReadyToPost: Not Ready to Post", Host.Show());
		}

		[Fact]
		public void NoPutsTheBatchBackForPostingWithoutReversing()
		{
			Ok(Host.Open("UnpostPaymentBatchApplet", m_Batch.ToString()));
			Host.Click("btnUnpost");
			// No leaves the payments RECVD and only sets the post flags back to N. Because the
			// page was opened directly, it closes, so Host.Current is null.
			Ok(Host.Answer("No"));
			Assert.Equal(2L, Scalar("SELECT count(*) FROM billing.payment WHERE status = 'RECVD' AND postflag = 'N'"));
			Assert.Equal("N", Batched("postflag"));
			Assert.Null(Host.Current);
		}

		[Fact]
		public void ReversingWithoutTheReversalSettingSaysSo()
		{
			// Removing the PaymentReversal element leaves no reversal line item. The reversal
			// stops with a message, and the batch stays posted.
			WithBillingConfig(text => text.Replace("<PaymentReversal LineItem=\"PAYREV\" />", ""), () =>
			{
				Ok(Host.Open("UnpostPaymentBatchApplet", m_Batch.ToString()));
				Host.Click("btnUnpost");
				Ok(Host.Answer("Yes"));
				Assert.StartsWith("The payment reversal line item is not set up", Message);
				Assert.Equal(0L, Scalar("SELECT count(*) FROM billing.payment WHERE status = 'REVERS'"));
				Assert.Equal("Y", Batched("postflag"));
			});
		}

		[Fact]
		public void PaymentAndAccountViewersAndTheReasonLookup()
		{
			Ok(Host.Open("PaymentBatchInfoViewerApplet", m_Batch.ToString()));
			Host.Click("tabPayments");
			// 502 is the payment's trace number, which serves as its grid key.
			Host.Select("gdPayment", "502");
			Ok(Host.Click("btnPaymentInfoViewer"));
			// The payment viewer shows the trace number, the account, the amount with two
			// decimals, the method and the status.
			Assert.Equal("502 100-200 10.00 CK RECVD", string.Join(" ", Value("ebTraceNumber"), Value("ebAccountNumber"), Value("ebAmount"), Value("ebMethod"), Value("ebStatus")));
			Host.Close();
			// The account viewer opens on the account of the selected payment.
			Ok(Host.Click("btnAccountInfoViewer"));
			Assert.Equal("100-200", Value("ebAccountNumber"));
			Host.Close();

			Host.Click("tabBatchDetails");
			Ok(Host.Click("lblUnPostPayment"));
			Host.Set("ebPaymentReversalCode", "ERR");
			// The typed code ERR preselects its row, while the lookup still lists both codes.
			Ok(Host.Click("btnReversalReasonLookup"));
			Assert.Equal(new[] { "ERR", "NSF" }, Keys("gdReasonCodes"));
			Assert.Equal("ERR", Grid("gdReasonCodes").SelectedKey);
			Host.Select("gdReasonCodes", "NSF");
			// Selecting NSF returns both its code and its description to the unpost page.
			Ok(Host.Click("btnSelect"));
			Assert.Equal("NSF", Value("ebPaymentReversalCode"));
			Assert.Equal("Not sufficient funds", Value("ebPaymentReversalDescription"));
		}
	}
}
