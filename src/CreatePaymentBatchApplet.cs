namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Logging;
	using Welririx.Core.Configuration;
	using Welririx.Core.ConfigurationNew.Derived.BatchProcessing;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls.CmdShowMessageBox;
	using Welririx.Core.Business.NullValues;
	using System.Web.UI;
	using Welririx.WorkflowServices;
	using Welririx.BatchProcessing;
	using Welririx.Core.Data;
	using Welririx.Billing.Definitions;

	/// <summary>
	///		Summary description for PaymentBatchApplet.
	///		This contains state and behavior that is invoked by a page for
	///		LOB interaction.
	/// </summary>
	public class CreatePaymentBatchApplet : VisualApplet
	{
		//structures, module fields
		#region Structures/Module Level Fields
		public struct ResultCodesApplet
		{
			public const long NULLComponentInCompList = 0;
		}
		private const string m_PAYMENTBATCH = "PaymentBatch";
		private const string m_PAYMENTBATCHMoniker = "Welririx.Billing.PaymentBatch";

		#endregion

		#region Applet overrides
		protected override string PageUrl
		{
			get
			{
				// The applet renders the create page found under the applet's page path.
				string sPageUrl = PagePath + "/CreatePaymentBatch.aspx";
				return (sPageUrl);
			}
		}
		#endregion

		#region Overrides - CleanUpStateSettings();
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}
		#endregion
		#region Overrides - SetDefaultValues();
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			// Validation is deferred until after the first load, so an empty new form does not
			// show errors when it first opens.
			base.PageValidationMode = PageValidationMode.AfterInitialLoad;
			res += base.SetDefaultValues();
			if (res.IsSuccess)
			{
				//add new component to complist (if losdopgeneric returned null, it could not be created)
				IPaymentBatch paymentBatch = (IPaymentBatch)NewComponent(m_PAYMENTBATCHMoniker, CurrentUser);
				if (paymentBatch != null)
				{
					// Every new batch starts open.
					paymentBatch.BatchStatus = PaymentBatchStatus.Batch_Open;
					CompList.Add(paymentBatch, m_PAYMENTBATCH);
				}
			}
			return res;
		}
		#endregion
		#region Overrides - InitView();
		public override Result InitView()
		{
			Result res = Result.Success;
			// The view page is only set when the user has this access right; without it InitView
			// still returns success but shows nothing.
			if (CurrentUser.HasAccess(8478))
				res += base.SetViewPage(PageUrl);
			return (res);
		}
		#endregion
		#region Overrides - InitialLoad();
		#region InitialLoad
		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			res += base.InitialLoad();
			return (res);
		}
		#endregion

		#endregion
		#region Overrides - DefaultClearRule();
		public override Result DefaultClearRule()
		{
			Result res = Result.Success;
			IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
			if (paymentBatch != null)
			{
				// Clear the component
				paymentBatch.SetDefaultValues();
			}
			else
			{
				// A missing component is reported as severe, but IsClean is still set below so the
				// form is not treated as dirty.
				res += new Result(this, ResultCodesApplet.NULLComponentInCompList,
					ResultSeverity.Severe, "Payment Batch component is null in DefaultClearRule.");
			}
			IsClean = true;

			return (res);
		}
		#endregion
		#region Overrides DefaultSaveRule()

		public override Result DefaultSaveRule()
		{
			Result res = Result.Success;
			bool rangeIsvalidFlag = true;
			bool savedFlag = false;

			// When page validation fails nothing is saved, and the form is not marked clean below.
			if (ValidatePageControls())
			{
				IPaymentBatch sourcePaymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
				if (sourcePaymentBatch != null)
				{   //check for batch number uniqueness
					IPaymentBatch LookupCriteria = (IPaymentBatch)NewComponent(m_PAYMENTBATCHMoniker, CurrentUser);
					LookupCriteria.Number = sourcePaymentBatch.Number;
					// Loading by number is used as a uniqueness check; NoDataFound on the
					// first entry means no batch with that number exists, anything else is treated
					// as a duplicate.
					res += LookupCriteria.LoadByID();
					if ((res.IsSuccess) && (res[0].Code != PaymentBatch.ResultCodes.NoDataFound))
					{
						// Nothing is saved, so the form is not marked clean below.
						res = DisplayMessage("DUPLICATEPaymentBatch", MessageBoxType.Stop);
					}
					else
					{   //log date validation...
						System.DateTime startDate = System.Convert.ToDateTime(sourcePaymentBatch.FromDateTime);
						System.DateTime endDate = System.Convert.ToDateTime(sourcePaymentBatch.ToDateTime);
						// The range is checked only when both dates are set; an end date equal to
						// the start date is rejected, so the end must be strictly later.
						if ( startDate != NullDefault.DateTimeDefault && endDate != NullDefault.DateTimeDefault &&  endDate <= startDate )
						{
							rangeIsvalidFlag = false;
							res = DisplayMessage("INVALIDDateRange", MessageBoxType.Stop);
						}

						if (rangeIsvalidFlag) // in order to add, date ranges must be valid
						{
							res += sourcePaymentBatch.Add();
							if (res.IsSuccess)
							{
								savedFlag = true;
								//prompt the user for the creation of another payment batch
								//and close the view 
								res += CheckToCreateAnotherPaymentBatch(sourcePaymentBatch.Number);
							}
							else
							{
								//check for duplicate, if so, show message box
								if ((res.Code == PaymentBatch.ResultCodes.Duplicate) || //for duplicate message from LOSDOP
									((res.Code == 6007) && //for direct DB failure
									(res.Description.IndexOf("Cannot insert duplicate key") >= 0)))
								{
									res = DisplayMessage("DUPLICATEPaymentBatch", MessageBoxType.Stop);
								}
							}
						}
					}
					// Payment Batch number validated
				}
				else
				{

					res += new Result(this, ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Severe, "Payment Batch component is null in DefaultSaveRule.");

				}
				// validate page controls was true
			}
			// only a saved batch leaves the form clean
			if (res.IsSuccess && savedFlag)
			{
				this.IsClean = true;
			}
			return (res);
		}
		#endregion
		#region Event Callback Methods
		public Result OnClickAddMorePaymentBatchMessageBoxClose(params object[] p_Response)
		{
			Result res = Result.Success;

			// The first response element is the pressed button's text; only "Yes" starts another
			// batch, any other answer closes the view.
			string responseString = Converter.CastToString(p_Response[0]);
			if (responseString.Equals("Yes"))
			{
				IPaymentBatch sourcePaymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

				if (sourcePaymentBatch != null)
				{
					// The component is cleared and reset to defaults, then the number box is
					// emptied and focused so the next batch can be typed straight in.
					res += sourcePaymentBatch.Clear();
					if (res.IsSuccess)
					{
						res += this.DefaultClearRule();
						if (res.IsSuccess)
						{
							res += this.Page.AddCommand(new CmdSetControlValue(GetDecoratedName("ebBatchNumber"), ""));
							res += this.Page.AddCommand(new CmdSetFocus(GetDecoratedName("ebBatchNumber")));
						}
					}
				}
				else
				{
					res += new Result(this, ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Severe, "Payment Batch component is null in OnClickAddMorePaymentBatchMessageBoxClose.");
				}
			}
			else
			{// no it doesn't want to create another payment batch
				//so close 
				res += CloseView();

			}


			return (res);

		}


		#endregion

        #region Local Methods
        /// <summary>
        /// Shows a localized message by ID; when the strings service is missing or the text is
        /// empty, nothing is shown and the result stays as it was.
        /// </summary>
        private Result DisplayMessage(string p_MsgID, MessageBoxType p_MsgType)
        {
            Result res = Result.Success;

            string MsgString = null;

            if (ServerApplication.Strings != null)
            {
                res += ServerApplication.Strings.LoadLocalString(ref MsgString, this, p_MsgID);
            }


            if ((res.IsSuccess) && (MsgString != null) && (MsgString.Length > 0))
            {

                res += OpenMessageBox(MsgString, p_MsgType);
            }
            return (res);
        }
		private Result CheckToCreateAnotherPaymentBatch(string p_sPaymentBatchNumber)
		{


			Result res = Result.Success;


			//First build the message
			//start with "Should another Payment be made for Payment Batch number"

			string Message = null;

			//load string value

			res += ServerApplication.Strings.LoadLocalString(ref Message, this, "DISPLAYPaymentBatch");
			if ((res.IsSuccess) && (Message != null) && (Message.Length > 0))
			{
				// The prompt is built from two localized parts with the batch number between them,
				// e.g. the first part + "B1001" + ". " + the second part.
				Message = Message + p_sPaymentBatchNumber + ". ";
				//add remaining part of message
				string Message2 = null;
				//load string value

				res += ServerApplication.Strings.LoadLocalString(ref Message2, this, "ADDMorePaymentBatch");
				if ((res.IsSuccess) && (Message2 != null) && (Message2.Length > 0))
				{
					Message = Message + Message2;

					//display prompt
					res += OpenMessageBox(Message, MessageBoxType.Confirmation, new EventDelegate(this.OnClickAddMorePaymentBatchMessageBoxClose), MessageBoxButton.YesNo);
				}
			}

			return (res);

		}

        #endregion
        }
}
