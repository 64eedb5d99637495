/*
 * Exercises the payment batch popup through the test host, both when it is reached from the lookup
 * page's popup button and when it is opened directly with arguments. Each test compares the grid's
 * row keys, which are the integer keys returned by Batch, with the batches seeded in the
 * constructor.
 */
using System.Linq;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class PaymentBatchPopupTests : BillingTest
	{
		private readonly int m_Open, m_Closed, m_Void;

		public PaymentBatchPopupTests()
		{
			// Three batches share the B1 prefix but have different statuses. B2001 falls outside
			// that prefix, so it only appears once the filter is cleared.
			m_Open = Batch("B1001", "O", description: "Monday mail");
			m_Closed = Batch("B1002", "C", description: "Tuesday mail");
			m_Void = Batch("B1003", "V", description: "Monday counter");
			Batch("B2001", "O");
		}

		[Fact]
		public void PickABatchFromTheLookupPage()
		{
			Ok(Host.Open("LookupPaymentBatchApplet"));
			Host.Set("ebBatchNo", "B1");
			Ok(Host.Click("btnBatchNumberPopup"));
			// From the lookup page, the B1 prefix matches all three B1 batches whatever their
			// status.
			Assert.Equal(new[] { $"{m_Open}", $"{m_Closed}", $"{m_Void}" }, Keys("gdPaymentBatch"));

			Host.Set("ebDescription", "Monday");
			Ok(Host.Click("btnSearch"));
			// Adding Monday narrows the list to the two batches whose descriptions contain it.
			Assert.Equal(new[] { $"{m_Open}", $"{m_Void}" }, Keys("gdPaymentBatch"));

			Ok(Host.Click("btnClear"));
			Assert.Equal("", Value("ebBatchNumber") + Value("ebDescription"));
			// Four rows: with both fields blank, B2001 is listed too.
			Assert.Equal(4, Grid("gdPaymentBatch").Rows.Count);

			// With no row chosen, Select leaves the popup open.
			Ok(Host.Click("btnSelect"));
			Assert.Equal("Payment Batch Popup", Host.Current.WindowTitle);

			Host.Select("gdPaymentBatch", $"{m_Void}");
			Ok(Host.Click("btnSelect"));
			// The chosen batch number is written back into the lookup page's field.
			Assert.Equal("B1003", Value("ebBatchNo"));
		}

		[Fact]
		public void OtherCallersGetActiveBatchesOnly()
		{
			// Opened directly with B1, the popup lists only the batch seeded with status O.
			Ok(Host.Open("PaymentBatchPopupApplet", "B1"));
			Assert.Equal(new[] { $"{m_Open}" }, Keys("gdPaymentBatch"));
		}

		[Fact]
		public void BatchesEndingBeforeTheReceivedDateAreHidden()
		{
			Db.Execute("UPDATE billing.paymentbatch SET batctodttm = '2026-12-09' WHERE batchno = 'B1001'");
			Db.Execute("UPDATE billing.paymentbatch SET batctodttm = '2026-12-10' WHERE batchno = 'B2001'");
			Db.Execute("INSERT INTO billing.paymentbatch (batchno, batchstatus) VALUES ('B3001', 'O')");
			// The empty second argument applies no number filter. B1001 ends the day before the
			// received date and is hidden, B2001 ends on that date and stays, and B3001 has no end
			// date and stays. B1002 and B1003 drop out by status.
			Ok(Host.Open("PaymentBatchPopupApplet", "", "2026-12-10"));
			Assert.Equal(new[] { "B2001", "B3001" }, System.Array.ConvertAll(Grid("gdPaymentBatch").Rows.ToArray(), r => (string)r.Cells["gcBatchNumber"].Value));
		}
	}
}
