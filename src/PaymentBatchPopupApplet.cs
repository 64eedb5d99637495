namespace Welririx.Billing {

using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

	/// <summary>
	/// The Payment Batch Popup applet provides the ability to search and find Payment Batch
	/// records by supplying partial Payment Batch data.
	/// </summary>
	public class PaymentBatchPopupApplet : ChildVisualApplet {

	#region private constants
		/// <summary>
		/// Applet specific error Codes.
		/// </summary>
		public struct ResultCodesApplet {
			//(8479) You do not have access to modify the wwb01 Payment Batch Popup applet.
			public const long NULLComponentInCompList					= 0;
			/// <summary>
			/// Codes are attached to Result objects to tell the failure points of this applet
			/// apart.
			/// </summary>
			public const long ERRORLoadingPaymentBatchsGrid				= 1;
			public const long ERRORLoadingMatchingRecords				= 2;
			public const long ERRORDisplayingPaymentBatchSearchPopup	= 3;
			public const long ERRORFetchingPaymentBatchCollection		= 4;
		}

		private const string m_GRIDNAME = "gdPaymentBatch";
		#endregion
		#region public methods

		/// <summary>
		/// Class constructor
		/// </summary>
		public PaymentBatchPopupApplet() : base() {
		}
		
		/// <summary>
		/// Clean up form state before exiting
		/// </summary>
		protected override void CleanUpStateSettings() {
			// State is cleared only when a session exists, since ClearStateValue works against
			// session state.
			if (VContext.Session != null) {
				ClearStateValue("BatchNumber");
				ClearStateValue("ReceivedDate");
			}
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Displays the Payment Batch applet popping form.
		/// </summary>
		/// <param name="p_sBatchNumber">A string value of a Payment Batch Number
		/// to pre-fill the form with.  Null string if the form starts empty.</param>
		/// <returns>Result</returns> 
		public Result InitView(string p_sBatchNumber) {
			Result result = Result.Success;
			
			//check if logged in user has permission
			if (CurrentUser.HasAccess(8479)) {
				// With no access 8479 nothing is saved and Success is returned without a popup.
				SaveStateValue("BatchNumber", p_sBatchNumber);
				
				//Display the search popup, save the pay batch number
				result = OpenModalWindow(PagePath + "/PaymentBatchPopup.aspx", 900, 536, "Payment Batch Popup");			
				
				if (!result.IsSuccess) {
					result += new Result(this, ResultCodesApplet.ERRORDisplayingPaymentBatchSearchPopup, 
						ResultSeverity.Error,
						"Payment Batch Search popup coul dnot be displayed.");
				}
			} 
			
			return result;
		}

		/// <summary>
		/// Displays the Payment Batch applet popping form.
		/// </summary>
		/// <param name="p_sBatchNumber">A string value of a Payment Batch Number to pre-fill the form with.  Null string if the form starts empty.</param>
		/// <param name="objectDate">Object that is passed as the Receive Date</param>
		/// <returns>Result</returns> 
		public Result InitView(string p_sBatchNumber, object objectDate) {
			Result result = Result.Success;
			
			//check if logged in user has permission
			if (CurrentUser.HasAccess(8479)) {
				SaveStateValue("BatchNumber", p_sBatchNumber);
				// The received date filters the grid in LoadMatchingRecords; this overload is the
				// only one that stores it.
				SaveStateValue("ReceivedDate", objectDate);
				
				//Display the search popup, save the pay batch number
				result = OpenModalWindow(PagePath + "/PaymentBatchPopup.aspx", 900, 536, "Payment Batch Popup");			
				
				if (!result.IsSuccess) {
					result += new Result(this, ResultCodesApplet.ERRORDisplayingPaymentBatchSearchPopup, 
						ResultSeverity.Error,
						"Payment Batch Search popup coul dnot be displayed.");
				}
			} 
			return result;
		}
		
		/// <summary>
		/// The initial load of the applet.
		/// </summary>
		protected override Result InitialLoad(){
			Result result = Result.Success;
			string sPayBatchNumber = NullDefault.StringDefault;
			
			result += base.InitialLoad();
			// A saved batch number pre-fills the search box and is used as the first filter; the
			// description always starts empty.
			if (GetStateValue("BatchNumber") != null) {
				sPayBatchNumber = Converter.CastToString(GetStateValue("BatchNumber"));
				result += SetControlValue(GetDecoratedName("ebBatchNumber"), sPayBatchNumber);
			}
			
			// The grid is filled on first load so results show before any search.
			result += LoadMatchingRecords(sPayBatchNumber, "");

			if (!result.IsSuccess) {
				result += new Result(this, ResultCodesApplet.ERRORLoadingPaymentBatchsGrid, 
					ResultSeverity.Error,
					"Payment Batch grid could not be loaded in InitialLoad.");
			}
			return result;
		}
			
		
		/// <summary>
		/// Sets the default values of the applet.
		/// </summary>
		protected override Result SetDefaultValues() {
			Result result = Result.Success;
			
			result = base.SetDefaultValues();
			
			return result;
		}

		/// <summary>
		/// Clear Form CmdEvent.  Resets all of the form components to null or empty
		/// string.
		/// </summary>
		/// <returns>Result</returns> 
		public Result OnClearForm() {
			Result result = Result.Success;

			result += SetControlValue(GetDecoratedName("ebBatchNumber"), "");
			result += SetControlValue(GetDecoratedName("ebDescription"), "");
			
			// After clearing, the grid is loaded with no number or description filter.
			result += LoadMatchingRecords("", "");	
			
			return result;
		}

		/// <summary>
		/// A CmdEvent for the Search button.  Search action searches against
		/// the Payment Batch Number or Description.
		/// </summary>
		/// <returns>Result</returns> 
		public Result SearchPaymentBatchCollection() {
			Result result = Result.Success;
			string sPayBatchNumber = NullDefault.StringDefault;
			string sDescription = NullDefault.StringDefault;
			
			sPayBatchNumber = Converter.CastToString(GetControlValueContaining("ebBatchNumber"));
			sDescription = Converter.CastToString(GetControlValueContaining("ebDescription"));
			
			result += LoadMatchingRecords(sPayBatchNumber, sDescription);	
			if (!result.IsSuccess) {
				result += new Result(this, ResultCodesApplet.ERRORLoadingMatchingRecords, 
					ResultSeverity.Error,
					"Matching Payment Batch records could not be loaded in SearchPaymentBatchCollection.");
			}
			
			return result;
		}
	
		/// <summary>
		/// The central location for the actual grid loading.  Accepts
		/// a Payment Batch Number, receive date, and descripton as
		/// options to pre-filter the row set.
		/// </summary>
		/// <param name="p_BatchNumber">Payment Batch Number to use as a prefilter</param>
		/// <param name="p_Description">A description to use as a prefilter</param>
		/// <returns>Result</returns>
		private Result LoadMatchingRecords(string p_BatchNumber, string p_Description){
			Result result = Result.Success;
			DataTable resultTable = new DataTable();
			
			resultTable.Columns.Add(new DataColumn("gcPaymentKey", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchNumber", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcDescription", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchFromDate", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchToDate", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcSource", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchStatus", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchCount", typeof(string)));
			resultTable.Columns.Add(new DataColumn("gcBatchAmount", typeof(string)));
  
			IPaymentBatch compMatch =
				(IPaymentBatch) NewComponent("Welririx.Billing.PaymentBatch");
			if (compMatch != null) {
				IPaymentBatchCollection comp = null;
                // Caps rows fetched at the system unpaged-lookup maximum.
                compMatch.MaxCollectionRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;
				// The calling applet decides which batches are listed: the batch lookup gets every
				// batch, the payment lookup gets open and closed batches, any other caller gets
				// active batches only.
				if (ParentDelegate.Moniker == "Welririx.Billing.LookupPaymentBatchApplet") {
					// Gets all the payment batches irrespective of the type.
					result += compMatch.LoadAllPaymentBatches(ref comp, p_BatchNumber, p_Description);
				}else if (ParentDelegate.Moniker == "Welririx.Billing.LookUpPaymentApplet") {
					result += compMatch.LoadOpenClosedPaymentBatches(ref comp, p_BatchNumber, p_Description);
				}else {
					result += compMatch.LoadActivePaymentBatches(ref comp, p_BatchNumber, p_Description);
				}

				if (result.IsSuccess) {
					DateTime dateCrt = NullDefault.DateTimeDefault;

					if (GetStateValue("ReceivedDate") != null) {
						dateCrt = Convert.ToDateTime(GetStateValue("ReceivedDate"));			
						// A received date saved as the empty default is replaced by today, so the
						// filter still applies.
						if (dateCrt == NullDefault.DateTimeDefault) {
							dateCrt = ServerApplication.GetDateNow();
						}
					}

					foreach (IPaymentBatch compMatchRecord in comp) {
						if (compMatchRecord != null) {

							//compares the payment batch to date with the receivedDate from the LookupPayment Screen.
							bool bListBatch = true;
							// Batches whose end date is before the received date are dropped;
							// batches with no end date, or when no date was saved, are always
							// kept.
							if (dateCrt != NullDefault.DateTimeDefault && compMatchRecord.ToDateTime != NullDefault.DateTimeDefault) {
								// Example: with a received date of 10 March, a batch ending 9
								// March is hidden and one ending 10 March or later is listed.
								if (compMatchRecord.ToDateTime.CompareTo(dateCrt) < 0) {
									bListBatch = false;
								}
							}
							if (bListBatch) {
								resultTable.Rows.Add(new object[] {
									compMatchRecord.BatchKey,
									compMatchRecord.Number,
									compMatchRecord.Description,
									compMatchRecord.FromDateTime,
									compMatchRecord.ToDateTime,
									compMatchRecord.Source,
									compMatchRecord.BatchStatus,
									compMatchRecord.BatchCount,
									compMatchRecord.BatchAmount });
							}
						} else {
							result += new Result(this, ResultCodesApplet.NULLComponentInCompList, 
								ResultSeverity.Error,
								"PaymentBatch match component is null in LoadMatchingRecords.");
							// One null record stops the loop, leaving the rows added so far in the
							// table.
							break;
						}
					}

					// Grid state kept across postbacks is refreshed when present; otherwise the
					// grid control is filled directly.
					GridState gridState = (GridState)GetControlValue(GetDecoratedName(m_GRIDNAME));
					if(gridState != null) {
						result += gridState.ClearData();
						if(result.IsSuccess) {
							result += gridState.AddData(resultTable, false);
						}
						// The lookup grid is read-only: adding, deleting and editing are turned
						// off.
						gridState.CanAdd = NullDefault.BoolDefault;
						gridState.CanDelete = NullDefault.BoolDefault;
						gridState.CanEdit = NullDefault.BoolDefault;
					} else {
						Grid grid = (Grid)FindControl(m_GRIDNAME);
						if(grid != null) {
							result += grid.AddData(resultTable, false);
							grid.CanAdd = NullDefault.BoolDefault;
							grid.CanDelete = NullDefault.BoolDefault;
							grid.CanEdit = NullDefault.BoolDefault;
						}
					}
				} else {
					result += new Result(this, ResultCodesApplet.ERRORFetchingPaymentBatchCollection, 
						ResultSeverity.Error,
						"PaymentBatch collection object could not be loaded in LoadMatchingRecords.");
				}
			} else {
				result += new Result(this, ResultCodesApplet.NULLComponentInCompList, 
					ResultSeverity.Error,
					"PaymentBatch component is null in LoadMatchingRecords.");
			}

			return result;
		}	
		
		/// <summary>
		/// Sets the return information on the selected Payment Batch record
		/// for use in the client screen and closes the popup applet.
		/// </summary>
		public Result OnSelectedPaymentBatch() {
			Result result = Result.Success;
			string sPaymentBatchNumber = null;
			GridState gs = GetControlValueContaining(m_GRIDNAME) as GridState;
			
			if ((gs != null) && (gs.SelectedKey != null)) {
				// The selected grid key is trimmed and returned to the caller as the batch number,
				// and the popup closes only when a row is selected.
				sPaymentBatchNumber = Converter.CastToString(gs.SelectedKey).Trim();
				result += CloseModalView(true, sPaymentBatchNumber);
			}
			return result;
		}
		#endregion
	}
}
