namespace Welririx.Billing {
using System;
using System.ComponentModel;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Billing.BillingCommon;

	/// <summary>
	/// The Modify Batch Information page maintains the root PaymentBatch component.
	/// </summary>
	public class PaymentBatchInfoViewerModifyBatchInfoApplet : Welririx.UI.Web.ChildVisualApplet {
	#region private constants
		//Page Monikers used when referencing COMPList
		private const string m_PAYMENTBATCH				= "PaymentBatch";
		/// <summary>
		/// Moniker used to create the batch component; the popup grid loader builds the same type
		/// by this name.
		/// </summary>
		private const string m_PAYMENTBATCHMoniker		= "Welririx.Billing.PaymentBatch";
		private const string m_PAYMENTBATCH_BLANKPage	= "PaymentBatchInfoViewerBatchDetails.ascx";
		
		/// <summary>
		/// Applet specific error Codes.
		/// </summary>
		public struct ResultCodesApplet {
			/// <summary>
			/// Result codes passed to new Result.
			/// </summary>
			public const long NULLComponent				= 0L;
			public const long NULLPaymentBatchKey		= 1L;
			public const long NULLPaymentBatch			= 2L;
		}
		#endregion
		#region private properties
		#endregion
		#region public properties
		/// <summary>
		/// The web page associated with this applet.  The page must reside
		/// in the PagePath folder.
		/// </summary>
		protected override string PageUrl {
			get {
				return PagePath + "/" + "PaymentBatchInfoViewerModifyBatchInfo.aspx"; }
		}
		#endregion
		#region private methods
		
		#endregion	
		#region public methods
		
		/// <summary>
		/// cleans up any state settings when the applet is exiting.
		/// </summary>
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			// Removes the key saved by InitView so a later opening of the applet does not load a
			// stale batch.
			ClearStateValue("PaymentBatchKey");
		}
		/// <summary>
		/// Initializes the viewer.  An exception will be thrown if a session error occurs.
		/// </summary>
		/// <param name="p_BatchKey">Payment Batch key</param>
		/// <returns><see cref="Welririx.Core.Result">Result</see></returns>
		public override Welririx.Core.Result InitView(object p_BatchKey) {
			// Without the EditPaymentBatch access the method returns Success and opens nothing, so
			// callers cannot tell a denied user from a successful open.
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			//determines if logged in user has permission to use the given component
			if (CurrentUser.HasAccess((int)BillingAccessRoleType.EditPaymentBatch)) {
				if (p_BatchKey != null) {
					// The raw key is kept in state; InitialLoad later reads it back, casts it to a
					// string and then to an int before loading the batch.
					SaveStateValue("PaymentBatchKey", p_BatchKey);
					result += OpenModalWindow(this.PageUrl, 615, 624, "Modify Batch Information");
				} else {
					result += new Result(this, ResultCodesApplet.NULLPaymentBatchKey, ResultSeverity.Error,
						"NULL Payment Batch Key in InitView().");
				}
			}
			return result;
		}

		/// <summary>
		/// Performs all initialization upon loading the applet.
		/// </summary>
		/// <returns><see cref="Welririx.Core.Result">Result</see></returns>
		protected override Welririx.Core.Result InitialLoad() {
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			
			result += base.InitialLoad();

			if (result.IsSuccess) {
				// The component is placed in CompList by SetDefaultValues; a null here means that
				// step did not add it.
				IPaymentBatch comp = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
				
				if (comp != null) {
					//Branch out the batch status options Deafult and Closed 
					DropDownBox ddBatchStatus= FindControl("ddBatchStatus") as DropDownBox;
					if (ddBatchStatus != null) {
						// Every status except Inactive is offered, so a batch can never be moved
						// to Inactive from this screen.
						string[] statusNames	= Enum.GetNames(typeof(PaymentBatchStatus)); 
						foreach (string statusName in statusNames) {
							PaymentBatchStatus enumItem = (PaymentBatchStatus)Enum.Parse(typeof(PaymentBatchStatus), statusName);
							//ispull down OPEN option if inactive
							if (enumItem != PaymentBatchStatus.Inactive) {
								ddBatchStatus.Items.Add( new DropDownItem(statusName, statusName, Welririx.Core.Business.NullDefault.StringDefault));
							}
						} 
						// The key goes through a string before the int cast because it was saved
						// as an untyped object.
						string sBatchKey	= Converter.CastToString(GetStateValue("PaymentBatchKey"));// as int
						comp.BatchKey = Converter.CastToInt(sBatchKey);

						// The batch is loaded only when the status drop-down is found, so a page
						// without it leaves comp unloaded.
						result+= comp.LoadByKey();
						//if ready to post flag is checked and pull enabled off if closed 
						if (comp.IsReadyToPost && comp.IsAutoPost && comp.BatchStatus == PaymentBatchStatus.Closed) {
							// An auto-posting batch that is ready to post and already closed has
							// its status locked.
							ddBatchStatus.Enabled = false;
						}
					}

					if (result.IsSuccess) {
						Welririx.UI.Web.Controls.CheckBox readyToPost = FindControl("readyToPost") as Welririx.UI.Web.Controls.CheckBox;
						// For auto-posting batches the ready-to-post flag is never user editable.
						if (readyToPost != null && comp.IsAutoPost) {
							readyToPost.Enabled = false;
						} 
					}
				} else {
					result += new Result(this, ResultCodesApplet.NULLPaymentBatch, ResultSeverity.Error,
						"NULL PaymentBatch component in COMPList in InitialLoad().");
				}
			}
			return result;
		}

		/// <summary>
		/// Sets component default values.
		/// </summary>
		/// <returns><see cref="Welririx.Core.Result">Result</see></returns>
		protected override Welririx.Core.Result SetDefaultValues() {
			Welririx.Core.Result result = base.SetDefaultValues();

			if (result.IsSuccess) {
				// A fresh batch component is registered under the page moniker that InitialLoad,
				// OnClickSave and the event handlers look up.
				IPaymentBatch comp = NewComponent(m_PAYMENTBATCHMoniker, CurrentUser) as IPaymentBatch;

				// Guard code
				if (comp != null) {
					//add components into the CompList
					CompList.Add(comp,m_PAYMENTBATCH);
				}
			}
			return result;
		}

		/// <summary>
		/// Save CmdExitToCaller event.  
		/// </summary>
		public Result OnClickSave() {
			Result result = Result.Success;
			// Acts as a single continue flag: it turns false on a bad date range or on a count or
			// amount mismatch, and only while it is true does Update run.
			bool bSaveAllowed = true;

			if (this.ValidatePageControls()) {
				IPaymentBatch comp = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;				
				if (comp != null) {
					DateTime dFromDateTime = Convert.ToDateTime(comp.FromDateTime);
					DateTime dToDateTime = Convert.ToDateTime(comp.ToDateTime);
					// The range is checked only when both dates are set; an empty From or To date
					// skips it.
					if (dFromDateTime != NullDefault.DateTimeDefault && dToDateTime != NullDefault.DateTimeDefault) {
						// Equal dates are rejected too: From 1 May 10:00 and To 1 May 10:00 fails,
						// and To must be strictly later.
						if (dToDateTime <= dFromDateTime) {
							bSaveAllowed = false;
							result = DisplayMessage("INVALIDDateRange", CmdShowMessageBox.MessageBoxType.OkOnly);
						}
					}

					if (bSaveAllowed) {

					 	if (comp.IsReadyToPost) {
							// The payment totals are read only when a count or an amount was
							// declared; with neither declared the batch saves without matching.
							if (comp.BatchCount != NullDefault.IntDefault || comp.BatchAmount != NullDefault.DecimalDefault) {
								int iPaymentsCount = NullDefault.IntDefault;
								double dPaymentsAmount = NullDefault.DoubleDefault;
								// A separate component with the same key counts the stored
								// payments, leaving the edited comp and its unsaved values
								// untouched.
								IPaymentBatch compMatch = NewComponent(m_PAYMENTBATCHMoniker, CurrentUser) as IPaymentBatch;

								compMatch.BatchKey = comp.BatchKey;
								result += compMatch.GetPaymentsCountAndAmount(ref iPaymentsCount, ref dPaymentsAmount);

								if (result.IsSuccess) {
									// Amount is compared before count, so when both differ only
									// the amount message is shown.
									if (comp.BatchAmount != NullDefault.DecimalDefault && Converter.CastToDouble(comp.BatchAmount) != dPaymentsAmount) {
										result = DisplayMessage("MISMATCHClosedBatchAmount", CmdShowMessageBox.MessageBoxType.YesNo);
										bSaveAllowed = false;
									} else if (comp.BatchCount != NullDefault.IntDefault && comp.BatchCount != iPaymentsCount) {
										result = DisplayMessage("MISMATCHClosedBatchCount", CmdShowMessageBox.MessageBoxType.YesNo);
										bSaveAllowed = false;
									}
								}
							}
						}

						if (bSaveAllowed) {
							result = comp.Update();

							if (result.IsSuccess) {
								result += CloseModalView();
							} else if (PaymentBatch.ResultCodes.RecordChanged == result.Code) {
								result = DisplayMessage("RECORDChanged", CmdShowMessageBox.MessageBoxType.YesNo);
							}
						}
					}
				} else {
					result += new Result(this, ResultCodesApplet.NULLPaymentBatch, ResultSeverity.Error,
						"NULL Payment Batch component in COMPList in OnClickSave().");
				}
			}
			return result;
		}

		/// <summary>
		/// CmdEvent for changes in the Payment Source field.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnChangePaymentBatchSource() {
			Result result = Result.Success;

			string sPaymentBatchSourceDesc = NullDefault.StringDefault;
			IPaymentSource compPaymentBatchSource = NewComponent("Welririx.Billing.PaymentSource", CurrentUser) as IPaymentSource;

			if (compPaymentBatchSource != null) {
				// The description is looked up by the code typed into ebSource.
				compPaymentBatchSource.Code = Converter.CastToString(GetControlValue("ebSource"));
				result += compPaymentBatchSource.LoadByKey();

				if (result.IsSuccess) {
					sPaymentBatchSourceDesc = compPaymentBatchSource.Description;
				}
			} else {
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
				"NULL Payment Source component in OnChangePaymentBatchSource().");
			}

			// Runs even when the lookup fails, so an unknown code leaves the description field
			// empty.
			result += SetControlValueContaining("ebSrcDesc", sPaymentBatchSourceDesc);

			return result;
		}

		/// <summary>
		/// Clears the ready to post flag when the batch status is not closed.
		/// </summary>
		/// <returns></returns>
		public Result onStatusChange() {
			Result result = Result.Success;
			IPaymentBatch comp = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

			if (comp != null) {
				// Ready to post is kept only for Closed batches; any other status clears it.
				if(comp.BatchStatus != PaymentBatchStatus.Closed) {
					comp.IsReadyToPost = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Event of updating the Status DropDown
		/// </summary>
		/// <returns></returns>
		public Result OnSelectReadyToPostChange() {
			Result result = Result.Success;

			IPaymentBatch comp = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

			if (comp != null) {
				if (comp.IsReadyToPost) {
					// Checking ready to post forces the status to Closed and locks the drop-down,
					// matching the lock applied at load.
					result += SetControlAttribute(GetDecoratedName("ddBatchStatus"), "Enabled", "enabled", false);
					comp.BatchStatus = PaymentBatchStatus.Closed;
					// A batch with a start date but no end date gets the current time as its end
					// when marked ready to post.
					if (comp.FromDateTime != NullDefault.DateTimeDefault && comp.ToDateTime == NullDefault.DateTimeDefault) {
						comp.ToDateTime = DateTime.Now;
					}
				} else {
					result += SetControlAttribute(GetDecoratedName("ddBatchStatus"), "Enabled", "enabled", true);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Displays message box based on string input.
		/// </summary>
		/// <param name="p_sMsgID">Message ID used to access Strings.resx file</param>
		/// <param name="p_msgType">OK or Yes/No<see cref="CmdShowMessageBox.MessageBoxType">CmdShowMessageBox.MessageBoxType</see></param>
		/// <returns><see cref="Welririx.Core.Result">Result</see></returns>
		private Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType) {
			Result result = Result.Success;
			string sMessage = null;

			if (ServerApplication.Strings != null) {
				result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_sMsgID, new string[0]);
			}

			// No message box opens when the resource string is missing or empty; result may still
			// report success.
			if (result.IsSuccess && sMessage != null && sMessage.Length > 0) {
					result += OpenMessageBox(sMessage, p_msgType);
			}
			return result;
		}
		#endregion
	}
}
