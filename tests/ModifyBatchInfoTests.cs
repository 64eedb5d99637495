/*
 * Covers the modify-batch-info applet, opened either straight from a batch key or through the
 * viewer's modify link. Every test starts from batch B1001: closed, reporting 2 payments worth 30,
 * with a single payment of 10 behind it. Because of that, the ready-to-post checks find a mismatch
 * until the reported figures are edited.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class ModifyBatchInfoTests : BillingTest
	{
		private readonly int m_Batch;

		public ModifyBatchInfoTests()
		{
			m_Batch = Batch("B1001", "C", count: 2, amount: 30, description: "Monday mail");
			Payment(501, m_Batch, 10);
		}

		/// <summary>
		/// Opens the modify applet directly with the batch key, without the viewer.
		/// </summary>
		private void Open() => Ok(Host.Open("PaymentBatchInfoViewerModifyBatchInfoApplet", m_Batch.ToString()));

		private bool Enabled(string id) => ((System.Web.UI.WebControls.WebControl)Host.Current.FindControl(id)).Enabled;

		[Fact]
		public void ModifyFromTheViewerSavesAndTheViewerShowsIt()
		{
			Ok(Host.Open("PaymentBatchInfoViewerApplet", m_Batch.ToString()));
			Ok(Host.Click("lblBatchModify"));
			Assert.Equal("B1001", Value("ebBatchNumber"));
			Assert.Equal("Closed", Value("ddBatchStatus"));
			Assert.Equal("Mail-in payments", Value("ebSrcDesc"));
			// Item values are names such as Batch_Open, not the one-letter codes kept in
			// batchstatus.
			Assert.Equal(new[] { "Undefined", "Batch_Open", "Closed", "Void" }, ((DropDownBox)Host.Current.FindControl("ddBatchStatus")).Items.Select(i => i.Value));

			// An unknown source code empties the description, and the lookup ignores case: "mail"
			// finds MAIL.
			Host.Set("ebSource", "XX");
			Assert.Equal("", Value("ebSrcDesc"));
			Host.Set("ebSource", "mail");
			Assert.Equal("Mail-in payments", Value("ebSrcDesc"));

			Host.Set("ebDescription", "Monday mail, corrected");
			// After the save, the viewer that opened the form shows the new description in its
			// heading.
			Ok(Host.Click("btnSave"));
			Assert.Equal("Monday mail, corrected", Scalar("SELECT batchdesc FROM billing.paymentbatch"));
			Assert.Equal("Batch # B1001 - Monday mail, corrected", Value("lblBatchDesc"));
		}

		[Fact]
		public void AnEndDateNotAfterTheStartSavesNothing()
		{
			Open();
			// A range from 2 December to 1 December is refused, and the description change in the
			// same save is not written either.
			Host.Set("ebformdate", "2026-12-02");
			Host.Set("ebtodate", "2026-12-01");
			Host.Set("ebDescription", "changed");
			Ok(Host.Click("btnSave"));
			Assert.StartsWith("The batch end date must be later", Message);
			Assert.Equal("Monday mail", Scalar("SELECT batchdesc FROM billing.paymentbatch"));
		}

		[Fact]
		public void ReadyToPostChecksTheAmountBeforeTheCount()
		{
			Open();
			// Ticking ready to post compares the reported figures with the payments: the amount
			// first (30 against 10), then the count (2 against 1). Answering No to either leaves
			// readytopost at N.
			Host.Set("readyToPost", "True");
			Ok(Host.Click("btnSave"));
			Assert.StartsWith("The batch amount does not match", Message);
			Host.Answer("No");

			Host.Set("ebBatchAmount", "10");
			Ok(Host.Click("btnSave"));
			Assert.StartsWith("The batch count does not match", Message);
			Host.Answer("No");
			Assert.Equal("N", Scalar("SELECT readytopost FROM billing.paymentbatch"));

			// With both figures matching, the flag is saved as Y and the applet closes.
			Host.Set("ebBatchCount", "1");
			Ok(Host.Click("btnSave"));
			Assert.Equal("Y", Scalar("SELECT readytopost FROM billing.paymentbatch"));
			Assert.Null(Host.Current);
		}

		[Fact]
		public void ARowChangedSinceLoadingIsNotOverwritten()
		{
			Open();
			// The row and its version change after the form loaded. The save detects this and
			// keeps the other edit.
			Db.Execute("UPDATE billing.paymentbatch SET batchdesc = 'by someone else', version = version + 1");
			Host.Set("ebDescription", "mine");
			Ok(Host.Click("btnSave"));
			Assert.StartsWith("This payment batch was changed by another user", Message);
			Assert.Equal("by someone else", Scalar("SELECT batchdesc FROM billing.paymentbatch"));
		}

		[Fact]
		public void ReadyToPostAndStatusGoTogether()
		{
			// An open batch with a start date: ticking ready to post closes it, locks the status
			// and fills in an end date.
			Db.Execute("UPDATE billing.paymentbatch SET batchstatus = 'O', batfromdttm = '2026-12-01'");
			Open();
			Host.Set("readyToPost", "True");
			Assert.Equal("Closed", Value("ddBatchStatus"));
			Assert.False(Enabled("ddBatchStatus"));
			Assert.NotEqual("", Value("ebtodate"));

			Host.Set("readyToPost", "False");
			Assert.True(Enabled("ddBatchStatus"));
			Host.Set("readyToPost", "True");
			// Choosing Batch_Open while ready is ticked unticks it, so the two settings cannot
			// disagree.
			Host.Set("ddBatchStatus", "Batch_Open");
			Assert.Equal("False", Value("readyToPost"));
		}

		[Fact]
		public void AnAutoPostBatchReadyAndClosedIsLockedAtLoad()
		{
			// Auto-post plus ready on a closed batch (Batch's default status) locks both controls
			// as soon as the form opens.
			Db.Execute("UPDATE billing.paymentbatch SET autopost = 'Y', readytopost = 'Y'");
			Open();
			Assert.False(Enabled("ddBatchStatus"));
			Assert.False(Enabled("readyToPost"));
		}
	}
}
