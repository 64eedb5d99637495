using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core.Client;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.BaseClasses.Client;
using Welririx.Billing.BillingCommon;

namespace Welririx.Billing
{
    /// <summary>
    ///	Applet class for UnpostPaymentBatch.
    /// </summary>
    public class UnpostPaymentBatchApplet : ChildVisualApplet
    {
        #region Local Constants
        /// <summary>
        /// Key under which SetDefaultValues stores the batch in CompList; every later GetByID must
        /// use the same key, or it returns null.
        /// </summary>
        private const string m_PAYMENTBATCH = "PaymentBatch"; // Used as key to the Payment Batch object
        private const string m_PAYMENTBATCHMoniker = "Welririx.Billing.PaymentBatch"; // Used as moniker to the Payment Batch object
        private const string m_UNPOSTPAYMENTBATCHPage = "UnpostPaymentBatch.aspx";
        const int m_WIDTH = 600;
        const int m_HEIGHT = 605;
        #endregion

        /// <summary>
        ///	Gets the PageUrl property.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                // With PagePath "/Billing/Applets", the result is
                // "/Billing/Applets/UnpostPaymentBatch.aspx".
                return PagePath + "/" + m_UNPOSTPAYMENTBATCHPage;
            }
        }

        /// <summary>
        ///	Public default constructor
        /// </summary>
        public UnpostPaymentBatchApplet()
        {
        }

        /// <summary>
        /// Give component list its initial values
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result l_Result = Result.Success;

            l_Result += base.SetDefaultValues();

            // The batch component is only created when base setup succeeded, so after a failure
            // every GetByID below returns null and reports NULLComponent.
            if (l_Result.IsSuccess)
            {
                // Create the Payment Batch object.
                IPaymentBatch l_PaymentBatch = NewComponent(m_PAYMENTBATCHMoniker, CurrentUser) as IPaymentBatch;
                // A failed NewComponent is ignored here and only shows up later as a NULLComponent
                // result.
                if (l_PaymentBatch != null)
                {
                    CompList.Add(l_PaymentBatch, m_PAYMENTBATCH);
                }
            }

            return l_Result;
        }

        /// <summary>
        ///	Clean up the state settings between screens.
        /// THIS METHOD IS CALLED AT THE END OF CallChildApplet, CallVisualApplet, and ChangeComponentApplet.
        /// Only values that are not part of the component should be cleared out.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Set the payment batch key and open the modal window
        /// </summary>
        /// <param name="p_iPaymentBatchKey"></param>
        /// <returns></returns>
        public Result InitView(int p_iPaymentBatchKey)
        {
            Result l_Result = Result.Success;

            // Without the EditPaymentBatch right nothing happens and Success is still returned, so
            // callers cannot tell a denied user from an opened window.
            if (CurrentUser.HasAccess((int)BillingAccessRoleType.EditPaymentBatch))
            {
                // The window is opened before BatchKey is set; the key still has to be in place
                // before InitialLoad runs LoadByKey on the page.
                l_Result += OpenModalWindow(this.PageUrl, m_WIDTH, m_HEIGHT, "Un-Post Payment Batch");

                IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
                if (l_PaymentBatch != null)
                {
                    l_PaymentBatch.BatchKey = p_iPaymentBatchKey;
                }
                else
                {
                    l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL PaymentBatch object in InitView().");
                }
            }
            return l_Result;
        }

        /// <summary>
        /// Determines what to do when the page is initially loaded
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result l_Result = Result.Success;

            l_Result += base.InitialLoad();

            if (l_Result.IsSuccess)
            {
                // Controls are only rendered on the first load; postbacks keep the grid data bound
                // earlier.
                l_Result += RenderPageControls();
            }

            return l_Result;
        }

        /// <summary>
        /// Called when the UnPostPaymentBatch button is clicked on the UnpostPaymentBatch.aspx page
        /// </summary>
        /// <returns></returns>
        public Result OnClickUnpostPaymentBatch()
        {
            Result l_Result = Result.Success;

            l_Result += ProcessUnpostPaymentBatch();

            return l_Result;
        }

        /// <summary>
        /// Delegate caller when user clicks on the Reason Codes look up button
        /// </summary>
        /// <returns></returns>
        public Result OnPaymentReversalReasonPopup()
        {
            Result l_Result = Result.Success;
            IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
            if (l_PaymentBatch != null)
            {
                // The current reason code and false are passed to the lookup, and the selection
                // comes back through OnPaymentReversalReasonPopupClosed.
                l_Result += base.CallChildApplet("Welririx.Billing.NSFReturnReasonLookupApplet",
                    new EventDelegate(OnPaymentReversalReasonPopupClosed),
                    new object[] { l_PaymentBatch.ReversalReasonCode.Code, false });
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL Payment component in OnClickReversePayment().");
            }
            return l_Result;

        }

        /// <summary>
        /// Post-process event to save the selected ReasonCode in IPayment
        /// </summary>
        /// <param name="p_oPaymentReversalReason"></param>
        /// <returns></returns>
        public Result OnPaymentReversalReasonPopupClosed(params object[] p_oPaymentReversalReason)
        {
            Result l_Result = Result.Success;

            // A closed lookup with no GridState, or with no selected row, leaves the reason code
            // unchanged and returns Success.
            if (p_oPaymentReversalReason != null
                && p_oPaymentReversalReason.Length > 0
                && p_oPaymentReversalReason[0] is GridState)
            {
                GridState l_State = (GridState)p_oPaymentReversalReason[0];

                if (l_State.SelectedRows.Count > 0)
                {
                    IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

                    if (l_PaymentBatch != null)
                    {
                        // The code is set before LoadByKey because LoadByKey reads it as the key
                        // to load the rest of the reason.
                        l_PaymentBatch.ReversalReasonCode.Code = Converter.CastToString(l_State.SelectedKey);
                        l_Result += l_PaymentBatch.ReversalReasonCode.LoadByKey();
                    }
                    else
                    {
                        l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL Payment component in OnPaymentReversalReasonPopupClosed().");
                    }
                }
            }
            return l_Result;
        }
        #region Private Methods

        /// <summary>
        /// Checks, and prompts, if there are missing Payment Reversal Line Items
        /// </summary>
        /// <returns></returns>
        private Result ProcessUnpostPaymentBatch()
        {
            Result l_Result = Result.Success;

            l_Result += this.PromptReEnablePostPaymentBatch();

            return l_Result;
        }

        /// <summary>
        /// Prompt the user to Reprice the specified Payment Batch or not and Reverse Payment Batch if wanted to 
        /// </summary>
        /// <returns></returns>
        private Result PromptReEnablePostPaymentBatch()
        {
            Result l_Result = Result.Success;
            string l_sMsg = null;

            // If the message text is missing or empty, no prompt is shown and the batch is never
            // unposted, yet Success is returned.
            l_Result += Strings.LoadLocalString(ref l_sMsg, this, "ENABLERepostPaymentBatch");

            // Prompt user for the un-post batch process if the MSG existed in the database.
            if (l_Result.IsSuccess && l_sMsg != null && l_sMsg.Length > 0)
            {
                // No is the default button, so confirming without a choice does not reverse the
                // batch.
                l_Result += this.OpenMessageBox(l_sMsg, CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(this.OnClickReEnablePostPaymentBatchPrompt), CmdShowMessageBox.MessageBoxButton.No);
            }

            return l_Result;
        }

        /// <summary>
        /// Event handler method to handle the actual processing after the end user confirmed.
        /// - Reverse the Payment Batch if the end user selected to do so.
        /// - Update Payment Batch status "POSTED" to "READYTOPOST"
        /// </summary>
        /// <param name="p_Response"></param>
        /// <returns></returns>
        public Result OnClickReEnablePostPaymentBatchPrompt(params object[] p_Response)
        {
            Result l_Result = Result.Success;
            IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
            // The handler reads the first element without a check, so it relies on the message box
            // always passing at least one response.
            string l_sResponse = Converter.CastToString(p_Response[0]);
            bool l_bReverse = false;

            // Only the exact string "Yes" (case-sensitive) means reverse; any other answer resets
            // the batch for reposting.
            if (l_sResponse.Equals("Yes"))
            {
                l_bReverse = true;
            }

            if (l_PaymentBatch != null)
            {
                if (l_Result.IsSuccess)
                {
                    // Reverse Payment Batch if requested & verify that they can be updated to the Accounts module
                    //  Fields NULL in Payment Batch are sent as NullDefaults.DateTimeDefault.

                    l_Result += l_PaymentBatch.UnPostPaymentBatch(NullDefault.DateTimeDefault, l_bReverse);

                    if (l_Result.IsSuccess)
                    {
                        // A reversed batch goes back to the default status with its posted date
                        // cleared; otherwise it becomes ReadyToVerify so it can be posted again.
                        if (l_sResponse.Equals("Yes"))
                        {
                            l_PaymentBatch.PostStatus = PaymentBatchPostFlag.DefaultValue;
                            l_PaymentBatch.PostedDateTime = NullDefault.DateTimeDefault;
                        }
                        else
                        {
                            l_PaymentBatch.PostStatus = PaymentBatchPostFlag.ReadyToVerify;
                        }

                        // Update Payment Batch if it is marked as reverse or as READYTOPOST
                        l_Result += l_PaymentBatch.Update();

                        if (l_Result.IsSuccess)
                        {
                            // Assignment, not +=, so a successful Update result is replaced by the
                            // message-box result.
                            l_Result = DisplayMessage("SUCCESSFULLUnpostPaymentBatch", CmdShowMessageBox.MessageBoxType.OK);

                            if (l_Result.IsSuccess)
                            {
                                // The modal closes only after the success message was shown.
                                l_Result += CloseModalView();
                            }
                        }
                    }
                    else if (l_Result.Code == PaymentBatch.ResultCodes.MissingPaymentReversalLineItem)
                    {
                        // The failing result is replaced, so the caller sees the message-box
                        // result instead of MissingPaymentReversalLineItem.
                        l_Result = DisplayMessage("MISSINGPaymentReversalLineItemSetup", CmdShowMessageBox.MessageBoxType.OK);

                        if (l_Result.IsSuccess)
                        {
                            l_Result += CloseModalView();
                        }
                    }
                }
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "PaymentBatch object is null in OnClickReEnablePostPaymentBatchPrompt.");
            }

            return l_Result;
        }

        /// <summary>
        /// Loads a domain data table with information and binds it to the appropriate control on the page
        /// </summary>
        /// <returns></returns>
        private Result RenderPageControls()
        {
            Result l_Result = Result.Success;

            IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (l_PaymentBatch != null)
            {
                // Load the Payment Batch object
                l_Result += l_PaymentBatch.LoadByKey();

                // Obtain the total amount of the payments within the payment batch.
                double dTotalAmount = 0d;
                // The total is only written to ebPaymentsAmount when all steps so far succeeded;
                // otherwise the box keeps its previous value.
                l_Result += l_PaymentBatch.Payments.GetTotalAmount(ref dTotalAmount);
                if (l_Result.IsSuccess)
                {
                    l_Result += this.SetControlValue(this.GetDecoratedName("ebPaymentsAmount"), dTotalAmount);
                }

                if (l_Result.IsSuccess)
                {
                    // The table is built in three steps: columns, rows, bind. Each step runs only
                    // if the one before succeeded.
                    DataTable l_dtPaymentInformation = new DataTable();

                    l_Result += this.CreatePaymentDataTable(l_dtPaymentInformation);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += this.FillPaymentDataTable(l_dtPaymentInformation);
                    }

                    if (l_Result.IsSuccess)
                    {
                        l_Result += this.BindPaymentDataTable(l_dtPaymentInformation);
                    }
                }
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL Payment Batch object in InitView().");
            }

            return l_Result;
        }

        /// <summary>
        /// Create the columns for the payment information
        /// </summary>
        /// <param name="p_dtPaymentInformation"></param>
        /// <returns></returns>
        private Result CreatePaymentDataTable(DataTable p_dtPaymentInformation)
        {
            Result l_Result = Result.Success;

            // Column names match the GridColumn IDs on the page, so the grid maps each column by
            // name.
            p_dtPaymentInformation.Columns.Add(new DataColumn("gcAccountKey", typeof(int))); // Account Key
            p_dtPaymentInformation.Columns.Add(new DataColumn("gcPaymentKey", typeof(int))); // Payment Key
            // Amount is kept as a string column, so the grid shows the converted text as it is.
            p_dtPaymentInformation.Columns.Add(new DataColumn("gcPaymentAmount", typeof(string))); // Payment Amount
            p_dtPaymentInformation.Columns.Add(new DataColumn("gcPaymentStatus", typeof(string))); // Payment Status

            // Resets the table so it has no pending changes before rows are added.
            p_dtPaymentInformation.AcceptChanges();

            return l_Result;
        }

        /// <summary>
        /// Retrieve the information to be used to populate the payment information on the UnpostPaymentBatch
        /// </summary>
        /// <param name="p_dtPaymentInformation"></param>
        /// <returns></returns>
        private Result FillPaymentDataTable(DataTable p_dtPaymentInformation)
        {
            Result l_Result = Result.Success;

            IPaymentBatch l_PaymentBatch = this.CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (l_PaymentBatch != null)
            {
                // Fill the table with data
                foreach (IPayment l_Payment in l_PaymentBatch.Payments)
                {
                    // Values are positional and must stay in the same order as the columns created
                    // in CreatePaymentDataTable.
                    p_dtPaymentInformation.Rows.Add(
                        // Account Key
                        l_Payment.Account.AccountKey,
                        // Payment Key
                        l_Payment.PaymentKey,
                        // Payment Amount
                        l_Payment.Amount,
                        l_Payment.PaymentStatus
                    );
                }
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL Payment Batch object in FillPaymentDataTable().");
            }

            return l_Result;
        }

        /// <summary>
        /// Bind the data table to the grid web control
        /// </summary>
        /// <param name="p_dtPaymentInformation"></param>
        /// <returns></returns>
        private Result BindPaymentDataTable(DataTable p_dtPaymentInformation)
        {
            Result l_Result = Result.Success;

            // The grid is looked up by ID, so renaming gdPaymentInformation in the markup ends in
            // the NULLComponent error.
            object l_oControl = this.FindControl("gdPaymentInformation");

            if (l_oControl != null)
            {
                Grid l_PaymentGrid = (Grid)l_oControl;
                l_Result += l_PaymentGrid.AddData(p_dtPaymentInformation);
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL Payment Batch object in BindPaymentDataTable().");
            }

            return l_Result;
        }

        /// <summary>
        /// Displays information or error messages to the user.
        /// </summary>
        /// <param name="p_sMsgID"></param>
        /// <param name="p_msgType"></param>
        /// <returns></returns>
        private Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType)
        {
            Result l_Result = Result.Success;

            // Starts from StringDefault so an unloaded string skips the message box below.
            string l_Message = NullDefault.StringDefault;

            // Without Strings, nothing is shown and Success is returned.
            if (Strings != null)
            {
                l_Result += Strings.LoadLocalString(ref l_Message, this, p_sMsgID);
            }

            if (l_Result.IsSuccess && l_Message != null && l_Message.Length > 0)
            {
                l_Result += this.OpenMessageBox(l_Message, p_msgType);
            }

            return l_Result;
        }
        #endregion

        #region Result Codes
        public struct ResultCodesApplet
        {
            /// <summary>
            /// These codes are used as Result codes; changing a value changes how
            /// callers read the error.
            /// </summary>
            public const long NULLComponent = 0;
            public const long FAILEDOperation = 1;
            public const long FAILEDLoad = 2;
            public const long NOTFOUNDControl = 3;
        }
        #endregion
    }
}
