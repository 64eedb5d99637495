/*
 * Checks the payment batch info viewer: its status lines, its payment, exception and log tabs, and
 * the void and posting flows. Shown renders the current view as text, and the tests look for
 * fragments of it. Each test inserts its own batches on top of the base class's reset data.
 */
using System.Linq;
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class PaymentBatchInfoViewerTests : BillingTest
	{
		/// <summary>
		/// Rendered on every read, so each assertion sees the view after the latest click.
		/// </summary>
		private string Shown => Host.Show();

		[Fact]
		public void ViewTheTabsDeleteAPaymentAndStepThroughTheLookup()
		{
			// Two closed batches give the viewer a neighbour to step to. The first reports $75 in
			// 2 payments, matching its payments of 50 and 25.
			int first = Batch("B1001", "C", count: 2, amount: 75, description: "Monday mail");
			int second = Batch("B1002", "C", description: "Tuesday mail");
			Payment(501, first, 50, "CK");
			Payment(502, first, 25, "EFT");
			// Two system exceptions and one user exception for the first batch make up the 3
			// exceptions that the details tab counts.
			Db.Execute("INSERT INTO platform.system_exception (processkey, processtype, exceptiondttm, severity, message) VALUES "
				+ "(@b, 1, '2026-12-01', 'Error', 'Zeta failure'), (@b, 1, '2026-12-02', 'Warning', 'Alpha warning')", "@b", first);
			Db.Execute("INSERT INTO platform.user_exception (processkey, processtype, exceptiondttm, message) VALUES (@b, 1, '2026-12-01', 'Account closed')", "@b", first);
			// Schedule 7 holds the batch key as text, and the batch row points back to it. Its
			// single log line is what the log tab later loads.
			Db.Execute("INSERT INTO platform.schedule VALUES (7, '2026-12-01', 'NONE', 1, 'Post', '1', 'm', 3, 'jdoe', @k); "
				+ "INSERT INTO platform.batch_log (schedulekey, logdttm, message) VALUES (7, '2026-12-01', 'Task Post queued'); "
				+ "UPDATE billing.paymentbatch SET schedulekey = 7 WHERE batchkey = @b", "@k", first.ToString(), "@b", first);

			// Opening through the lookup, rather than by key, gives the viewer the search's result
			// keys to step through.
			Ok(Host.Open("LookupPaymentBatchApplet"));
			Host.Set("ddBatchStatus", "C");
			Host.Click("SearchSearchButton");
			Host.Select("grdPaymentBatch", first.ToString());
			Ok(Host.Click("btnInfoViewer"));
			Assert.Equal("Batch # B1001 - Monday mail", Value("lblBatchDesc"));
			Assert.Contains("lblPaymentBatchStatus: Closed", Shown);
			Assert.Contains("Contains $75.00 in 2 payments", Shown);
			// No dates are set, so both ends of the range render empty.
			Assert.Contains("Open from  ...  to  ...", Shown);
			Assert.Contains("Source:  MAIL Mail-in payments", Shown);
			Assert.Contains("Reported $75.00 in 2 payments", Shown);
			Assert.Contains("3 exceptions identified during the process", Shown);

			Ok(Host.Click("tabPayments"));
			// The method codes CK and EFT are shown by name.
			Assert.Equal(new[] { "Check", "Electronic Funds Transfer" }, Grid("gdPayment").Rows.Select(r => r.Cells["gcPaymentMethod"].Value));
			// Deleting row 502 removes it from both the table and the grid.
			Ok(Host.Delete("gdPayment", "502"));
			Assert.Equal(1L, Scalar("SELECT count(*) FROM billing.payment"));
			Assert.Equal(new[] { "501" }, Keys("gdPayment"));

			Ok(Host.Click("tabExceptions"));
			Assert.Equal(1, Grid("grdUserExceptions").Rows.Count);
			// Sorting by the message column, ascending then descending, reorders the two system
			// exceptions.
			Ok(Host.Sort("grdSystemExceptions", "message", false));
			Assert.Equal(new[] { "Alpha warning", "Zeta failure" }, Grid("grdSystemExceptions").Rows.Select(r => r.Cells["message"].Value));
			Ok(Host.Sort("grdSystemExceptions", "message", true));
			Assert.Equal("Zeta failure", Grid("grdSystemExceptions").Rows[0].Cells["message"].Value);
			// On the exceptions tab, button2 leaves the user exception grid empty. On the log tab,
			// button1 loads the schedule's one log line.
			Ok(Host.Click("button2"));
			Assert.Empty(Grid("grdUserExceptions").Rows);
			Ok(Host.Click("tabLog"));
			Assert.Empty(Grid("grdBatchLog").Rows);
			Ok(Host.Click("button1"));
			Assert.Single(Grid("grdBatchLog").Rows);

			// Back on the details tab, the same button IDs step through the lookup's keys: button2
			// moves to B1002, and button1 returns to B1001.
			Host.Click("tabBatchDetails");
			Ok(Host.Click("button2"));
			Assert.Equal("Batch # B1002 - Tuesday mail", Value("lblBatchDesc"));
			Ok(Host.Click("button1"));
			Assert.Equal("Batch # B1001 - Monday mail", Value("lblBatchDesc"));
		}

		[Fact]
		public void VoidIsRefusedWhileAPaymentIsPosted()
		{
			// The open batch has no payments. The closed one has a posted payment, which blocks
			// its void.
			int open = Batch("B1001", "O");
			int posted = Batch("B1002", "C");
			Payment(501, posted, 10, post: "Y");

			Ok(Host.Open("PaymentBatchInfoViewerApplet", posted.ToString()));
			// The void link asks for confirmation first. Yes runs the check, and the refusal comes
			// as a second message.
			Ok(Host.Click("lblVoidBatch"));
			Ok(Host.Answer("Yes"));
			Assert.Equal("This payment batch has posted payments and cannot be voided.", Message);
			Assert.Equal("C", Scalar("SELECT batchstatus FROM billing.paymentbatch WHERE batchkey = @k", "@k", posted));

			Host.Answer("OK");
			Host.Close();
			// Nothing is posted in the open batch, so the void goes through, the status line says
			// who voided it, and the void link disappears.
			Ok(Host.Open("PaymentBatchInfoViewerApplet", open.ToString()));
			Ok(Host.Click("lblVoidBatch"));
			Ok(Host.Answer("Yes"));
			Assert.Equal("V", Scalar("SELECT batchstatus FROM billing.paymentbatch WHERE batchkey = @k", "@k", open));
			Assert.Contains("lblPaymentBatchStatus: Void by Jane Doe on ", Shown);
			Assert.DoesNotContain("lblVoidBatch", Shown);
		}

		[Fact]
		public void APostedBatchWithUnpostedPaymentsIsOfferedForPostingOnce()
		{
			// The batch is flagged posted, but one of its two payments is not, so opening the
			// viewer asks about it at once.
			int batch = Batch("B1001", "C", "Y");
			Payment(501, batch, 10, post: "Y");
			Payment(502, batch, 20, post: "N");

			Ok(Host.Open("PaymentBatchInfoViewerApplet", batch.ToString()));
			Assert.StartsWith("This posted batch has payments that are not posted", Message);
			// Yes marks the batch S and then asks whether to post now. A second Yes queues a
			// schedule task.
			Ok(Host.Answer("Yes"));
			Assert.Equal("S", Scalar("SELECT postflag FROM billing.paymentbatch"));
			Assert.Contains("Selected for posting", Shown);
			Assert.Equal("Do you want to post the batch now?", Message);
			Ok(Host.Answer("Yes"));
			Assert.Equal((int)Welririx.Core.BatchProcessing.BatchTaskStatus.Queued, Scalar("SELECT taskstatus FROM platform.schedule"));
			Assert.StartsWith("The payment batches were scheduled for posting at ", Message);
			Host.Answer("OK");

			// Moving to another tab and back must not ask again, so no message box is left.
			Host.Click("tabPayments");
			Host.Click("tabBatchDetails");
			Assert.Empty(Host.Boxes);
		}

		[Fact]
		public void StatusLinesFollowStatusAndPostFlag()
		{
			// One closed batch is ready to post. The other is a posted auto-post batch with a post
			// time and poster; of its two payments, one is reversed and one unmatched.
			int ready = Batch("B1001", "C", ready: "Y");
			int posted = Batch("B1002", "C", "Y", autoPost: "Y");
			Db.Execute("UPDATE billing.paymentbatch SET posteddttm = '2026-12-01 09:30', postedby = 'Sam Poster' WHERE batchkey = @k", "@k", posted);
			Payment(501, posted, 10, post: "Y", status: "REVERS");
			Payment(502, posted, 10, post: "Y", status: "UNMATCH");

			Ok(Host.Open("PaymentBatchInfoViewerApplet", ready.ToString()));
			Assert.Contains("lblReadyToPost: Ready to Post", Shown);
			Assert.Contains("link lblBatchModify", Shown);
			Assert.Contains("link lblVoidBatch", Shown);
			Host.Close();

			Ok(Host.Open("PaymentBatchInfoViewerApplet", posted.ToString()));
			// The posted line combines posteddttm and postedby. Only the unmatched payment is
			// counted, and auto-post shows as Post Payments Upon Receipt.
			Assert.Contains("lblBatchPosted: Posted  on 12/1/2026 at 9:30 AM by Sam Poster", Shown);
			Assert.Contains("1 unmatched payment(s)", Shown);
			Assert.Contains("Post Payments Upon Receipt", Shown);
			Assert.Contains("link lblBatchModify", Shown);
			// A posted batch keeps the modify link but offers neither unposting nor voiding.
			Assert.DoesNotContain("lblUnPostPayment", Shown);
			Assert.DoesNotContain("lblVoidBatch", Shown);
		}
	}
}
