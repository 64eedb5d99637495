/*
 * Drives the post payment batch page through listing batches ready to post, posting a selection,
 * scheduling a run for later and resuming batches left flagged. Assertions read
 * billing.paymentbatch flags and platform.schedule and platform.batch_log rows directly through
 * Scalar to confirm what the page stored. The constructor seeds one batch whose payments match its
 * declared count and amount, and one whose payments do not.
 */
using System;
using System.Linq;
using Welririx.Core.BatchProcessing;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class PostPaymentBatchTests : BillingTest
	{
		private readonly int m_Valid, m_Incomplete;

		public PostPaymentBatchTests()
		{
			// B1001 declares one payment of 50 and gets exactly that. B1002 declares three
			// payments totalling 10 but gets a single payment of 10, so its count does not match.
			m_Valid = Batch("B1001", "C", count: 1, amount: 50);
			m_Incomplete = Batch("B1002", "C", count: 3, amount: 10);
			Payment(501, m_Valid, 50);
			Payment(502, m_Incomplete, 10);
		}

		/// <summary>
		/// Reads a cell from the first grid row only.
		/// </summary>
		private object Cell(string grid, string column) => Grid(grid).Rows[0].Cells[column].Value;

		[Fact]
		public void PostTheValidBatchAndSkipTheIncompleteOne()
		{
			Ok(Host.Open("PostPaymentBatchApplet"));
			Assert.Equal(new[] { $"{m_Valid}", $"{m_Incomplete}" }, Keys("grdReadyToPost"));
			Assert.Equal(1, Cell("grdReadyToPost", "gcPaymentCountReadyToPost"));
			// The amount column holds a double, hence 50d.
			Assert.Equal(50d, Cell("grdReadyToPost", "gcPaymentAmtReadyToPost"));

			Host.Select("grdReadyToPost", $"{m_Valid}", $"{m_Incomplete}");
			Ok(Host.Click("btnPost"));
			// The confirmation names the incomplete batch on its own line and does not mention the
			// valid one.
			Assert.Contains("\nB1002\n", Message);
			Assert.DoesNotContain("B1001", Message);
			// Yes goes on to post the remaining valid batch.
			Ok(Host.Answer("Yes"));
			Assert.StartsWith("The payment batches were scheduled for posting at ", Message);
			// The posted batch is flagged S, while the skipped one stays N.
			Assert.Equal("S", Scalar("SELECT postflag FROM billing.paymentbatch WHERE batchkey = @k", "@k", m_Valid));
			Assert.Equal("N", Scalar("SELECT postflag FROM billing.paymentbatch WHERE batchkey = @k", "@k", m_Incomplete));
			// The schedule row's keylist holds the batch key as text, and its task is queued at
			// once.
			Assert.Equal((int)BatchTaskStatus.Queued, Scalar("SELECT taskstatus FROM platform.schedule WHERE keylist = @k", "@k", m_Valid.ToString()));
			// Only the skipped batch is still ready to post.
			Assert.Equal(new[] { $"{m_Incomplete}" }, Keys("grdReadyToPost"));

			Ok(Host.Click("tPagePosting"));
			Assert.Equal(new[] { $"{m_Valid}" }, Keys("grdPostingByCurrentUser"));
			// The scheduled batch now shows on the posting tab as Pending.
			Assert.Equal("Pending", Cell("grdPostingByCurrentUser", "gcStatusPostingByCurrentUser"));
		}

		[Fact]
		public void PostWithNothingSelectedSaysSo()
		{
			Ok(Host.Open("PostPaymentBatchApplet"));
			Ok(Host.Click("btnPost"));
			Assert.Equal("Select at least one payment batch to post.", Message);
			Assert.Equal(0L, Scalar("SELECT count(*) FROM platform.schedule"));
		}

		[Fact]
		public void WithoutTheTaskSettingNothingIsScheduled()
		{
			// Renaming the setting in the Billing configuration text leaves posting without a task
			// name. It stops before writing a schedule row or a batch log entry, which is why the
			// click is not wrapped in Ok.
			WithBillingConfig(text => text.Replace("PostPaymentBatchTaskName", "OtherTask"), () =>
			{
				Ok(Host.Open("PostPaymentBatchApplet"));
				Host.Select("grdReadyToPost", $"{m_Valid}");
				Host.Click("btnPost");
				Assert.Equal("The Billing configuration has no batch manager task for posting payment batches.", Message);
				Assert.Equal(0L, Scalar("SELECT count(*) FROM platform.schedule"));
				Assert.Equal(0L, Scalar("SELECT count(*) FROM platform.batch_log"));
			});
		}

		[Fact]
		public void RunLaterSavesTheScheduleWithoutQueueingIt()
		{
			Ok(Host.Open("PostPaymentBatchApplet"));
			// Processing method value 1 enables the schedule date box.
			Host.Set("rbProcessingMethod", "1");
			Assert.True(((System.Web.UI.WebControls.WebControl)Host.Current.FindControl("ebPostPaymentBatchesScheduleDate")).Enabled);
			// The time is a whole hour two days ahead, so the minute-precision text written below
			// reads back as the same value.
			DateTime later = DateTime.Today.AddDays(2).AddHours(9);
			Host.Set("ebPostPaymentBatchesScheduleDate", later.ToString("yyyy-MM-dd HH:mm"));
			Host.Select("grdReadyToPost", $"{m_Valid}");
			Ok(Host.Click("btnPost"));
			// Running later saves the row with Scheduled status and the entered start time instead
			// of queueing it, and writes no batch log entry.
			Assert.Equal((int)BatchTaskStatus.Scheduled, Scalar("SELECT taskstatus FROM platform.schedule"));
			Assert.Equal(later, Scalar("SELECT startingdate FROM platform.schedule"));
			Assert.Equal(0L, Scalar("SELECT count(*) FROM platform.batch_log"));
		}

		[Fact]
		public void ScheduledBatchesOfTheUserAreOfferedForResumingAndFlagsShowByName()
		{
			// One batch is flagged S under jdoe, and the other is flagged P under someone else.
			Db.Execute("UPDATE billing.paymentbatch SET postflag = 'S', modby = 'jdoe' WHERE batchkey = @k", "@k", m_Valid);
			Db.Execute("UPDATE billing.paymentbatch SET postflag = 'P', modby = 'someone' WHERE batchkey = @k", "@k", m_Incomplete);
			Ok(Host.Open("PostPaymentBatchApplet"));
			// Opening the page switches to the posting tab and asks whether to resume.
			Assert.Contains("[tPagePosting]", Host.Show());
			Assert.StartsWith("Some of your payment batches were scheduled", Message);
			Ok(Host.Answer("Yes"));
			// Resuming schedules only the batch flagged S.
			Assert.Equal($"{m_Valid}", Scalar("SELECT keylist FROM platform.schedule"));

			// Dismisses the follow-up message without checking the result.
			Host.Answer("OK");
			Ok(Host.Click("tPagePostingByOthers"));
			// Flag P shows as Posting on the others' tab.
			Assert.Equal("Posting", Cell("grdPostingByOthers", "gcStatusPostingByOthers"));
			Ok(Host.Click("tPageReadyToPost"));
			// Neither flagged batch is ready to post.
			Assert.Empty(Keys("grdReadyToPost"));
			Db.Execute("UPDATE billing.paymentbatch SET postflag = 'N'");
			Ok(Host.Click("btnRefresh"));
			// After every flag is reset to N, Refresh reloads the grid and the first row's status
			// reads NotReady.
			Assert.Equal("NotReady", Cell("grdReadyToPost", "gcStatusReadyToPost"));
		}
	}
}
