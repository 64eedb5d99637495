/*
 * Drives the create-payment-batch applet: fill the fields, click button1 to save, then answer the
 * message box that follows. The tests check the row in billing.paymentbatch, the message text and
 * whether the view is left clean.
 */
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class CreatePaymentBatchTests : BillingTest
	{
		private void Fill(string number, string from, string to)
		{
			Ok(Host.Open("CreatePaymentBatchApplet"));
			Host.Set("ebBatchNumber", number);
			Host.Set("ebDescription", "Monday mail");
			Host.Set("ebFromBatchDate", from);
			Host.Set("ebToBatchDate", to);
		}

		[Fact]
		public void SaveAddsTheBatchAndAsksForAnother()
		{
			Fill("B100", "2026-12-01", "2026-12-31");
			Ok(Host.Click("button1"));
			// The saved batch is stored open ("O"), with the description that Fill entered.
			Assert.Equal("O", Scalar("SELECT batchstatus FROM billing.paymentbatch WHERE batchno = 'B100' AND batchdesc = 'Monday mail'"));
			Assert.Contains("B100", Message);
			Assert.True(Host.Current.IsClean);

			// Yes keeps the applet open for another batch, with the number emptied and focused.
			Ok(Host.Answer("Yes"));
			Assert.Equal("", Value("ebBatchNumber"));
			Assert.Equal("ebBatchNumber", Host.Current.Page.FocusedControl);

			// Reusing B100 hits the duplicate check: no second row is written, and the unsaved
			// edit leaves the view dirty.
			Host.Set("ebBatchNumber", "B100");
			Ok(Host.Click("button1"));
			Assert.StartsWith("A payment batch with this number already exists", Message);
			Assert.Equal(1L, Scalar("SELECT count(*) FROM billing.paymentbatch"));
			Assert.False(Host.Current.IsClean);

			Host.Answer("OK");
			Host.Set("ebBatchNumber", "B101");
			Host.Click("button1");
			// No after a successful save closes the applet, so Host.Current becomes null.
			Host.Answer("No");
			Assert.Null(Host.Current);
		}

		[Fact]
		public void AnEndDateNotAfterTheStartIsRefused()
		{
			// Equal start and end count as not later, so even a zero-length range is refused.
			Fill("B100", "2026-12-01 10:00", "2026-12-01 10:00");
			Ok(Host.Click("button1"));
			Assert.StartsWith("The batch end date must be later", Message);
			Assert.Equal(0L, Scalar("SELECT count(*) FROM billing.paymentbatch"));
			Assert.False(Host.Current.IsClean);
		}

		[Fact]
		public void PageValidationRefusesAnEmptyNumberAndUnreadableText()
		{
			// Three faults at once: all three messages are reported together, in this order, and
			// no row is written.
			Fill("", "2026-12-01", "not a date");
			Host.Set("ebBatchAmount", "12,x");
			Ok(Host.Click("button1"));
			Assert.Equal(new[] { "Batch Number is required.", "Open To must be a date.", "Batch Amount must be a number." }, Host.Current.Page.ValidationMessages);
			Assert.Equal(0L, Scalar("SELECT count(*) FROM billing.paymentbatch"));
			Assert.False(Host.Current.IsClean);
		}

		[Fact]
		public void WithoutTheAccessRightNothingOpens()
		{
			// Right 8478 is taken from the shared current user. Open still succeeds, but no applet
			// becomes current. The finally restores the right so later tests keep it.
			AppServer.Current.CurrentUser.GrantedAccess.Remove(8478);
			try
			{
				Ok(Host.Open("CreatePaymentBatchApplet"));
				Assert.Null(Host.Current);
			}
			finally
			{
				AppServer.Current.CurrentUser.GrantedAccess.Add(8478);
			}
		}
	}
}
