/*
 * Exercises the payment batch lookup applet. Before each test, five batches are inserted, each a
 * different mix of status, post flag and ready flag. Each search clears the form, fills fields by
 * their unprefixed IDs and reads back the keys of grdPaymentBatch. Expected key lists follow the
 * order in which the batches were inserted.
 */
using System.Linq;
using System.Web.UI;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Billing.Tests
{
	public class LookupPaymentBatchTests : BillingTest
	{
		/// <summary>
		/// Two closed unposted batches (A with amount 75, B ready to post), one open, one closed
		/// and posted, and one void.
		/// </summary>
		private int m_ClosedA, m_ClosedB, m_Open, m_Posted, m_Void;

		public LookupPaymentBatchTests()
		{
			m_ClosedA = Batch("B1001", "C", "N", amount: 75);
			m_ClosedB = Batch("B1002", "C", "N", ready: "Y");
			m_Open = Batch("B2001", "O", "N");
			m_Posted = Batch("B3001", "C", "Y");
			m_Void = Batch("B4001", "V", "N");
			Ok(Host.Open("LookupPaymentBatchApplet"));
		}

		/// <summary>
		/// Clearing first stops filters from an earlier call from carrying over. Set takes the ID
		/// as written, while FindControl needs the SearchCombo_ or SearchEdit_ prefix.
		/// </summary>
		private string[] Search(params (string Control, string Value)[] fields)
		{
			Host.Click("SearchClearButton");
			foreach (var field in fields) Host.Set(field.Control, field.Value);
			Ok(Host.Click("SearchSearchButton"));
			return Keys("grdPaymentBatch");
		}

		private static string[] KeysOf(params int[] keys) => keys.Select(k => k.ToString()).ToArray();

		[Fact]
		public void SearchOpensTheViewerAndThePopupReturnsANumber()
		{
			// In this applet the Select button and the drawer group field are hidden, and focus
			// starts on the batch number field.
			Assert.Equal(new[] { "None", "Open", "Closed", "Void" }, ((DropDownBox)Host.Current.FindControl("SearchCombo_ddBatchStatus")).Items.Select(i => i.Text));
			Assert.False(Host.Current.FindControl("SearchSelectButton").Visible);
			Assert.False(Host.Current.FindControl("SearchEdit_ebDrawerBatchGroup").Visible);
			Assert.True(((GridColumn)Host.Current.FindControl("gcDrawerBatchGroup")).HideAlways);
			Assert.Equal("SearchEdit_ebBatchNo", Host.Current.Page.FocusedControl);

			// Closed and not posted, so the posted closed batch drops out.
			Assert.Equal(KeysOf(m_ClosedA, m_ClosedB), Search(("ddBatchStatus", "C"), ("ddPosted", "N")));

			// With no row selected, the viewer button leaves the lookup current. After a selection
			// it opens that batch, whose empty description leaves "Batch # B1002 - ".
			Ok(Host.Click("btnInfoViewer"));
			Assert.Equal("Welririx.Billing.LookupPaymentBatchApplet", Host.Current.Moniker);
			Host.Select("grdPaymentBatch", m_ClosedB.ToString());
			Ok(Host.Click("btnInfoViewer"));
			Assert.Equal("Batch # B1002 - ", Value("lblBatchDesc"));
			Host.Close();

			// The popup has its own grid, gdPaymentBatch. Choosing the open batch and clicking
			// btnSelect writes its number back into ebBatchNo.
			Host.Set("ebBatchNo", "B2");
			Ok(Host.Click("btnBatchNumberPopup"));
			Assert.Equal("Payment Batch Popup", Host.Current.WindowTitle);
			Host.Select("gdPaymentBatch", m_Open.ToString());
			Ok(Host.Click("btnSelect"));
			Assert.Equal("B2001", Value("ebBatchNo"));
		}

		[Fact]
		public void StatusAndPostedFilters()
		{
			Assert.Equal(KeysOf(m_Open), Search(("ddBatchStatus", "O")));
			Assert.Equal(KeysOf(m_Void), Search(("ddBatchStatus", "V")));
			// "None" lists open batches and closed unposted ones.
			Assert.Equal(KeysOf(m_ClosedA, m_ClosedB, m_Open), Search(("ddBatchStatus", "None")));
			Assert.Equal(KeysOf(m_Posted), Search(("ddBatchStatus", "C"), ("ddPosted", "Y")));
			// Only B1002 has readytopost Y.
			Assert.Equal(KeysOf(m_ClosedB), Search(("ddReadyToPost", "Y")));
		}

		[Fact]
		public void EmptyNoneAndZeroMeanNoFilter()
		{
			// An empty status, "None" and a zero amount each add no condition, so all five batches
			// come back.
			Assert.Equal(KeysOf(m_ClosedA, m_ClosedB, m_Open, m_Posted, m_Void), Search(("ddBatchStatus", ""), ("ddReadyToPost", "None"), ("ebBatchAmount", "0.00")));
			// The amount must match exactly, while the number matches as a prefix: B10 finds B1001
			// and B1002.
			Assert.Equal(KeysOf(m_ClosedA), Search(("ebBatchAmount", "75")));
			Assert.Equal(KeysOf(m_ClosedA, m_ClosedB), Search(("ebBatchNo", "B10")));
		}

		[Fact]
		public void BatchKeyOneIsNeverListed()
		{
			// A batch forced to key 1 stays out even though its status O matches the filter.
			Db.Execute("INSERT INTO billing.paymentbatch (batchkey, batchno, batchstatus) VALUES (1, 'B0000', 'O')");
			Assert.Equal(KeysOf(m_Open), Search(("ddBatchStatus", "O")));
		}

		[Fact]
		public void ClearPutsEveryDropDownBackToNone()
		{
			// Four drop-downs are set away from None, so the clear has something to undo.
			Search(("ddBatchStatus", "C"), ("ddPosted", "N"), ("ddAutoPost", "Y"), ("ddDynamicPortal", "N"));
			Ok(Host.Click("SearchClearButton"));
			foreach (DropDownBox box in ControlTree.All(Host.Current.Page).OfType<DropDownBox>())
				Assert.Equal("None", box.Value);
		}
	}
}
