/*
 * Drives a web info-viewer window for one payment batch. It loads the batch by the key kept in
 * applet state and shows tabs for payments, batch details, exceptions and the batch-manager log,
 * with modify, void, unpost and post actions. Components are created once in SetDefaultValues,
 * registered in CompList, and fetched by id by the handlers. Applet state holds the batch key, the
 * current tab, a one-shot prompt flag and a payment-type lookup. LoadData must run after the key
 * is saved to state, and each tab handler redraws only when CurrentTab differs from its own tab,
 * so callers overwrite CurrentTab before calling one to force a redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;

using Welririx.Core;

using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.ConfigurationNew.Derived;
using Welririx.Core.ConfigurationNew.Derived.Billing;
using Welririx.Core.BatchProcessing;

using Welririx.Billing;
using Welririx.Billing.BillingCommon;

using Welririx.UI.Web;
using Welririx.UI.Web.Grid;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.Billing
{
    /// <summary>
    /// Overrides InfoViewerApplet hooks (PageUrl, CleanUpStateSettings, SetDefaultValues, InitView,
    /// InitialLoad, next and previous navigation) and adds public Result-returning handlers,
    /// several of which are named by string in the dynamic labels built in DisplayStatusSection.
    /// </summary>
    public class PaymentBatchInfoViewerApplet : InfoViewerApplet
    {
        #region consts
        /// <summary>
        /// Resolved against PagePath, the same folder from which FillTab loads the tab user
        /// controls.
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/PaymentBatchInfoViewer.aspx"; }
        }

        /// <summary>
        /// Format strings for the system-exception pager's ORDER BY. The {0} slot receives a grid
        /// column ID in OnBeforeSystemExceptionGridPage, so a column Code sorted descending gives "
        /// ORDER BY Code DESC ".
        /// </summary>
        private const string _SortAsc = " ORDER BY {0} ASC";
        private const string _SortDesc = " ORDER BY {0} DESC ";
        #endregion consts

        #region ResultCodes
        /// <summary>
        /// Codes passed to new Result(...) when a component or control is missing or an operation
        /// fails, so callers can tell the failure kinds apart.
        /// </summary>
        public struct ResultCodesApplet
        {
            public const long NOPayment = 0;
            public const long NOPaymentBatch = 1;
            public const long FAILOperation = 2;
            public const long NOPaymentCollection = 3;
            public const long NODeleteAllowed = 4;
        }
        #endregion ResultCodes

        #region component identifiers
        /// <summary>
        /// Ids under which SetDefaultValues registers the components in CompList; every later
        /// GetByID must use the same string or it gets null.
        /// </summary>
        private const string m_PAYMENT = "Payment";
        private const string m_PAYMENTBATCH = "PaymentBatch";
        private const string m_PAYMENTS = "PaymentCollection";
        #endregion

        #region monikers
        /// <summary>
        /// Monikers name the component or child applet type to create. The batch moniker is also
        /// written into the posting task's Moniker in PostPaymentBatch.
        /// </summary>
        private const string m_PAYMENTMoniker = "Welririx.Billing.Payment";
        private const string m_PAYMENTBATCHMoniker = "Welririx.Billing.PaymentBatch";
        private const string m_PAYMENTCOLLECTIONMoniker = "Welririx.Billing.PaymentCollection";
        private const string m_PAYMENTInfoViewerMoniker = "Welririx.Billing.PaymentInfoviewerApplet";
        private const string m_ACCOUNTInfoViewerMoniker = "Welririx.Billing.AccountInformationViewerApplet";
        #endregion

        #region PayBatchInfoViewerTabs
        
        /// <summary>
        /// Tab user controls that FillTab loads from PagePath when the exception or log tab is
        /// opened.
        /// </summary>
        private const string m_PAYBATCHINFOVIEWEREXCEPTIONPage = "PaymentBatchInfoViewerBatchExceptionTab.ascx";
        private const string m_PAYBATCHINFOVIEWERLOGPage = "PaymentBatchInfoViewerBatchLogTab.ascx";
        
        #region Exception Grid Names

        /// <summary>
        /// Grid control ids that BindGrid looks up undecorated; the system-exception id is also
        /// used to read that grid's state for sorting.
        /// </summary>
        private const string m_USEREXCEPTIONSGRID = "grdUserExceptions";
        private const string m_SYSTEMEXCEPTIONSGRID = "grdSystemExceptions";

        #endregion

        #region LOG Grid

        private const string m_LOGGRID = "grdBatchLog";

        #endregion
        #region Group Area

        #region gaBatchStatusSection
        /// <summary>
        /// Group areas that DisplayBatchInformation clears and rebuilds with DynamicGUI; the same
        /// ids are passed back as parent ids after each text template.
        /// </summary>
        private const string m_BATCHSTATUSSECTIONGroupArea = "gaBatchStatusSection";
        #endregion gaBatchStatusSection
        #region gaBatchDetailSection
        private const string m_BATCHDETAILSECTIONGroupArea = "gaBatchDetailSection";
        #endregion gaBatchDetailSection
        #region gaBatchCommentSection
        private const string m_BATCHCOMMENTSECTIONGroupArea = "gaBatchCommentSection";
        #endregion gaBatchCommentSection
        #region gaBatchExceptionSection
        private const string m_BATCHEXCEPTIONSECTIONGroupArea = "gaBatchExceptionSection";
        #endregion gaBatchExceptionSection

        #endregion

        #endregion PayBatchInfoViewerTabs

        #region Applet State
        /// <summary>
        /// State key for the payment-method lookup dictionary. It is saved empty in
        /// SetDefaultValues, filled in OnClickBatchPayments, and read in
        /// GetPaymentMethodDisplayText.
        /// </summary>
        private const string AllPaymentTypesCompStateId = "AllPaymentTypess";
        #endregion

        #region partial Methods: Applet Override Methods
        /// <summary>
        /// Clears every state key this class writes, so a reused applet starts without a stale
        /// batch key, tab, decorator name or prompt flag. Base cleanup runs first.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("CurrentTab");
            this.ClearStateValue("PaymentBatchKey");
            this.ClearStateValue("DecoratorName");
            this.ClearStateValue("Flag");

            //AllpaymentTypes
            this.ClearStateValue(AllPaymentTypesCompStateId);
        }

        /// <summary>
        /// Builds the components once per applet session. Each NewComponent result is added to
        /// CompList only when non-null, so later GetByID calls can return null and most handlers
        /// check for it. Nothing is created if the base defaults fail.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result += base.SetDefaultValues();
            if (result.IsSuccess)
            {
                IPaymentBatch paymentBatch = (IPaymentBatch)NewComponent(m_PAYMENTBATCHMoniker);

                if (paymentBatch != null)
                {
                    CompList.Add(paymentBatch, m_PAYMENTBATCH);
                }

                IPayment payment = (IPayment)NewComponent(m_PAYMENTMoniker, CurrentUser);

                if (payment != null)
                {
                    CompList.Add(payment, m_PAYMENT);
                }

                IPaymentCollection paymentCollection = (IPaymentCollection)NewComponent(m_PAYMENTCOLLECTIONMoniker, CurrentUser);

                if (paymentCollection != null)
                {
                    CompList.Add(paymentCollection, m_PAYMENTS);
                }

                //AllPaymentTypes
                IDictionary paymentTypes = new Dictionary<string, string>();
                // Saved empty here. OnClickBatchPayments adds the configured payment types later,
                // and the page handler reads the dictionary while payment rows are fetched.
                this.SaveStateValue(AllPaymentTypesCompStateId, paymentTypes);
            }

            return result;
        }
        #endregion partial Methods: Applet Override Methods
        
        #region Applet flow
        #region InitView
        /// <summary>
        /// Entry point with the batch key. Without the BatchInformation role it returns Success and
        /// opens nothing. The key is stored only after InitInfoViewer succeeds and before the 900
        /// by 636 window opens, since LoadData, run from InitialLoad, reads it from state.
        /// </summary>
        public override Result InitView(object p_PaymentBatchKey)
        {
            Result result = Result.Success;

            if (CurrentUser.HasAccess((int)BillingAccessRoleType.BatchInformation))
            {
                result += InitInfoViewer(p_PaymentBatchKey, m_PAYMENTBATCH);
                if (result.IsSuccess)
                {
                    SaveStateValue("PaymentBatchKey", p_PaymentBatchKey);
                    result += OpenWindow(PageUrl, 900, 636); 
                }
            }

            return result;
        }
        #endregion InitView

        #region InitialLoad
        /// <summary>
        /// Runs when the viewer first loads. It reloads the batch, records Payments as the current
        /// tab, then decides whether the change-status prompt is still pending. Only a posted,
        /// non-void batch with at least one unposted payment leaves Flag unset and selects the
        /// Batch Details page, so the prompt opens the first time OnClickBatchDetails draws the
        /// details. Every other case sets Flag, which suppresses the prompt.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();
            if (result.IsSuccess)
            {
                result += LoadData();
                // Recording Payments means a later OnClickBatchPayments skips its redraw, while
                // the other tab handlers still render.
                SaveStateValue("CurrentTab", "Payments");

            }

            DataSet unPostedPayments = new DataSet();
            IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
            int batchKey = paymentBatch.BatchKey;
            //Setting a flag to determine if the change status dialog needs to come up for a batch
            // if the payment batch status is not Still Building and if the payment batch is posted and if all payments are unposted
            if (paymentBatch.PostStatus == PaymentBatchPostFlag.Posted && paymentBatch.BatchStatus != PaymentBatchStatus.Void)
            {
                IPaymentCollection payments = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;
                // LoadUnPostedPaymentsforBatch fills the DataSet through the ref argument; only
                // the row count of its first table is used.
                payments.LoadUnPostedPaymentsforBatch(batchKey, ref unPostedPayments);
                if (unPostedPayments.Tables[0].Rows.Count > 0)
                {
                    //Switch the tab to display Details tab on load if at least one payment is unposted
                    TabPane paymentBatchTabPane = FindControl<TabPane>("tbBatchPayment");
                    if (paymentBatchTabPane != null)
                    {
                        // Selecting the details page here without setting Flag is what lets the
                        // status prompt appear once the details tab draws.
                        paymentBatchTabPane.Current = paymentBatchTabPane.Pages["tabBatchDetails"];
                    }
                }
                else
                {
                    SaveStateValue("Flag", "set");
                }
            }
            else
            {
                // Batch not posted, or void: the flag is set so no status prompt is ever offered
                // for it.
                SaveStateValue("Flag", "set");
            }
            return result;
        }
        #endregion InitialLoad
        
        #region InfoViewerNavigation - Next prev buttons on InforViewer
        /// <summary>
        /// Runs after the base class moves to the neighbouring batch; a null or empty key skips
        /// everything. The key must be saved before LoadData, which reads it from state. The prompt
        /// logic follows InitialLoad, except that when unposted payments exist Flag is set and the
        /// Yes/No box opens right away instead of waiting for the details tab.
        /// </summary>
        public override Result InfoNextButtonClicked(object p_PaymentBatchKey, bool p_WindowClosed)
        {
            Result vResult = Result.Success;
            vResult += base.InfoNextButtonClicked(p_PaymentBatchKey, p_WindowClosed);
            if (vResult.IsSuccess && (p_PaymentBatchKey != null) && ((Converter.CastToString(p_PaymentBatchKey).Length) > 0))
            {
                this.SaveStateValue("PaymentBatchKey", p_PaymentBatchKey);
                vResult += LoadData();

                if (vResult.IsSuccess)
                {
                    // Read before any handler below changes it, so the same tab is redrawn for the
                    // new batch.
                    string currentTab = Converter.CastToString(GetStateValue("CurrentTab"));
                    DataSet unPostedPayments = new DataSet();

                    IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

                    int batchKey = paymentBatch.BatchKey;
                    
                    //Setting a flag to determine if the change status dialog needs to come up for a batch
                    // if the payment batch status is not Still Building and if the payment batch is posted and if all payments are unposted
                    if (paymentBatch.PostStatus == PaymentBatchPostFlag.Posted && paymentBatch.BatchStatus != PaymentBatchStatus.Void)
                    {
                        IPaymentCollection payments = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;
                        payments.LoadUnPostedPaymentsforBatch(batchKey, ref unPostedPayments);
                        if (unPostedPayments.Tables[0].Rows.Count > 0)
                        {
                            // Set before opening the box so that the OnClickBatchDetails call
                            // below does not open a second one.
                            SaveStateValue("Flag", "set");
                            String confirmationMessage = "";
                            vResult += Strings.LoadLocalString(ref confirmationMessage, this, "ChangePaymentStatus");
                            if (vResult.IsSuccess)
                            {
                                // The answer arrives later in OnClosedChangeBatchStatus; this
                                // method continues to the tab redraw below without waiting.
                                vResult += OpenMessageBox(confirmationMessage, CmdShowMessageBox.MessageBoxType.YesNo, OnClosedChangeBatchStatus);
                            }
                            
                        }
                        else
                        {
                            SaveStateValue("Flag", "set");
                        }
                    }
                    else
                    {
                        SaveStateValue("Flag", "set");
                    }

                    // The stored tab is deliberately overwritten with a different value before the
                    // matching OnClick handler runs. Each handler skips its work when CurrentTab
                    // already equals its own tab, so this forces a redraw. For example, "Batch" is
                    // replaced by "Payments" and then OnClickBatchDetails redraws.
                    if (currentTab.Equals("Batch"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Payments");
                        vResult += OnClickBatchDetails();
                    }

                    else if (currentTab.Equals("EXCEPTION"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        vResult += OnClickExceptionTab();
                    }
                    else if (currentTab.Equals("LOG"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        vResult += OnClickLogTab();
                    }
                    else
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        // Payments, or any unrecognised value, lands here. Batch is stored so
                        // OnClickBatchPayments passes its guard; with no keys it reloads the
                        // header and grid without swapping the tab's user control.
                        vResult += OnClickBatchPayments();
                    }
                }
            }

            return vResult;
        }

        /// <summary>
        /// Mirrors InfoNextButtonClicked for the previous batch; the only difference is the extra
        /// schedule check on the prompt below.
        /// </summary>
        public override Result InfoPreviousButtonClicked(object p_PaymentBatchKey, bool p_WindowClosed)
        {
            Result vResult = Result.Success;
            vResult += base.InfoPreviousButtonClicked(p_PaymentBatchKey, p_WindowClosed);
            if (vResult.IsSuccess && (p_PaymentBatchKey != null) && ((Converter.CastToString(p_PaymentBatchKey).Length) > 0))
            {
                this.SaveStateValue("PaymentBatchKey", p_PaymentBatchKey);
                vResult += LoadData();

                if (vResult.IsSuccess)
                {
                    string currentTab = Converter.CastToString(GetStateValue("CurrentTab"));
                    DataSet unPostedPayments = new DataSet();

                    IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

                    int batchKey = paymentBatch.BatchKey;
                    
                    //Setting a flag to determine if the change status dialog needs to come up for a batch
                    // if the payment batch status is not Still Building and if the payment batch is posted and if all payments are unposted
                    if (paymentBatch.PostStatus == PaymentBatchPostFlag.Posted && paymentBatch.BatchStatus != PaymentBatchStatus.Void)
                    {
                        IPaymentCollection payments = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;
                        payments.LoadUnPostedPaymentsforBatch(batchKey, ref unPostedPayments);
                        if (unPostedPayments.Tables[0].Rows.Count > 0)
                        {
                            SaveStateValue("Flag", "set");
                            String confirmationMessage = "";
                            vResult += Strings.LoadLocalString(ref confirmationMessage, this, "ChangePaymentStatus");
                            // Unlike the next-button path, the prompt opens only when the batch
                            // schedule's TaskStatus equals BatchTaskStatus.Scheduled. Flag is set
                            // either way, so the details tab will not open it later.
                            if (vResult.IsSuccess && paymentBatch.ScheduleId.TaskStatus == (int)BatchTaskStatus.Scheduled)
                            {
                                vResult += OpenMessageBox(confirmationMessage, CmdShowMessageBox.MessageBoxType.YesNo, OnClosedChangeBatchStatus);
                            }
                        }
                        else
                        {
                            SaveStateValue("Flag", "set");
                        }
                    }
                    else
                    {
                        SaveStateValue("Flag", "set");
                    }

                    if (currentTab.Equals("Batch"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Payments");
                        vResult += OnClickBatchDetails();
                    }

                    else if (currentTab.Equals("EXCEPTION"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        vResult += OnClickExceptionTab();
                    }
                    else if (currentTab.Equals("LOG"))
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        vResult += OnClickLogTab();
                    }
                    else
                    {
                        //Switch the tab to display back on load
                        this.SaveStateValue("CurrentTab", "Batch");
                        vResult += OnClickBatchPayments();
                    }
                }
            }

            return vResult;
        }

        #region OnClosedChangeBatchStatus
        /// <summary>
        /// Callback for the change-status box. The first argument is converted to a string and
        /// compared with YES after upper-casing; any other answer, or an empty array, changes
        /// nothing. On Yes the batch is marked Selected and saved, the details are redrawn to show
        /// the new posting state, and a second Yes/No box offers to post now, answered in
        /// OnClosedPostBatches. A null batch component is skipped without an error result.
        /// </summary>
        public Result OnClosedChangeBatchStatus(params object[] obj)
        {
            Result vResult = Result.Success;
            //if the User wants to change the batch from Still Building to Selected For Posting status
            if (obj.Length > 0 && Converter.CastToString(obj[0]).ToUpper().Equals("YES"))
            {
                IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
                if (paymentBatch != null)
                {
                    paymentBatch.PostStatus = PaymentBatchPostFlag.Selected;
                    vResult += paymentBatch.Update();
                    if (vResult.IsSuccess)
                    {
                        vResult += DisplayBatchInformation();

                        string postPaymentMessage = "";
                        vResult += Strings.LoadLocalString(ref postPaymentMessage, this, "PostPayments");
                        if (vResult.IsSuccess)
                        {
                            vResult += OpenMessageBox(postPaymentMessage, CmdShowMessageBox.MessageBoxType.YesNo, OnClosedPostBatches);

                        }
                    }
                }
            }

            return vResult;
        }
        #endregion OnClosedChangeBatchStatus

        #region OnClosedPostBatches
        /// <summary>
        /// Callback for the post now prompt. It returns the Result of PostPaymentBatch, so a failed
        /// scheduling is reported.
        /// </summary>
        public Result OnClosedPostBatches(params object[] obj)
        {
            Result vResult = Result.Success;
            //If the User selects Yes then enqueue the task to post the batches
            if (obj.Length > 0 && Converter.CastToString(obj[0]).ToUpper().Equals("YES"))
            {
                vResult += this.PostPaymentBatch();
            }

            return vResult;
        }

        /// <summary>
        /// Schedules posting instead of posting inline. It reads the server key and task name from
        /// the batch-manager config entry PostPaymentBatchTaskName and sets a one-time schedule on
        /// the batch's ScheduleId, starting at the server's current time. It saves the schedule for
        /// a list holding just this batch key, and only if that succeeds does it enqueue the task
        /// and report the start time.
        /// </summary>
        private Result PostPaymentBatch()
        {
            Result vResult = Result.Success;
            IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            // SaveTaskSchedule takes a list of keys; this viewer always passes exactly one.
            ArrayList paymentBatchKey = new ArrayList();
            paymentBatchKey.Add(paymentBatch.BatchKey);

            Hashtable htPostPaymentBatchConfigInfo = new Hashtable();
            vResult += paymentBatch.GetBillingBatchManagerConfigInfo("PostPaymentBatchTaskName", ref htPostPaymentBatchConfigInfo);

            if (vResult.IsSuccess)
            {
                //creating a schedule
                paymentBatch.ScheduleId.TimeSchedule.StartingDate = ServerApplication.GetDateNow();
                paymentBatch.ScheduleId.TimeSchedule.ScheduleType = Welririx.Resources.TimeScheduleType.OneTime;
                paymentBatch.ScheduleId.Server.ServerKey = Converter.CastToInt(htPostPaymentBatchConfigInfo["ServerKey"]);
                paymentBatch.ScheduleId.Task.TaskName = Converter.CastToString(htPostPaymentBatchConfigInfo["TaskName"]);
                // TaskType is stored as the numeric value of WelririxTask written as a string, not
                // as the enum name.
                paymentBatch.ScheduleId.Task.TaskType = ((int)Welririx.Core.BatchProcessing.BatchTaskCategory.WelririxTask).ToString();
                paymentBatch.ScheduleId.Task.Moniker = m_PAYMENTBATCHMoniker;
                
                //saving schedule
                vResult += paymentBatch.SaveTaskSchedule(paymentBatchKey);
            }
            if (vResult.IsSuccess)
            {
                //enqueing the task
                BatchManagerProxy.EnqueueWelririxBatchTask(paymentBatch.ScheduleId);
                string postPaymentMessage = NullDefault.StringDefault;
                // The start time, set above from ServerApplication.GetDateNow, is formatted with
                // ToLongTimeString and substituted into the SUCCESSFULLScheduled text.
                vResult += Strings.LoadLocalString(ref postPaymentMessage, this, "SUCCESSFULLScheduled", new string[] { paymentBatch.ScheduleId.TimeSchedule.StartingDate.ToLongTimeString() });
                vResult += OpenMessageBox(postPaymentMessage, CmdShowMessageBox.MessageBoxType.OK);
            }

            return vResult;
        }

        #endregion OnClosedPostBatches

        #endregion InfoViewerNavigation - Next prev buttons on InforViewer

        #region TabSelectionChanged

        /// <summary>
        /// Has the same params object[] shape as the tab handlers but performs no work and always
        /// returns Success.
        /// </summary>
        public Result DummyTabFill(params object[] keys)
        {
            Result vResult = Result.Success;
            return vResult;
        }

        #region OnAccountInfoviewerClick
        //Summary: OnClick event handler for the applet buttons bound to call account infoviewers
        public Result OnAccountInfoviewerClick()
        {
            Result vResult = Result.Success;

            // Only the first selected row is used; with no selection the method returns Success
            // and opens nothing. The account key is read from the column
            // Payment.Account.AccountKey, and the account viewer is opened without a close
            // callback.
            GridState paymentGridState = (GridState)GetControlValueContaining("gdPayment");
            if (paymentGridState != null)
            {
                if (paymentGridState.SelectedRows.Count > 0)
                {
                    GridState.GridRow grdRow = paymentGridState.SelectedRows[0];
                    String grdAccountKey = Converter.CastToString(grdRow.Cells["Payment.Account.AccountKey"].Value);
                    vResult += CallChildApplet(m_ACCOUNTInfoViewerMoniker, null, grdAccountKey);
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Grid state could not be referenced in OnAccountInfoviewerClick.");
            }

            return vResult;
        }
        #endregion OnAccountInfoviewerClick

        #region OnClickBatchDetails (tab)

        /// <summary>
        /// Draws the Batch Details tab unless it is already current. DisplayBatchInformation swaps
        /// in the details control, using the calling tab when a key is given. Flag is null only
        /// when InitialLoad found unposted payments on a posted, non-void batch and no path has set
        /// it since, so this is the one place where that deferred prompt opens.
        /// </summary>
        public Result OnClickBatchDetails(params object[] p_Keys)
        {
            Result vResult = Result.Success;
            string currentTab = Converter.CastToString(GetStateValue("CurrentTab"));
            if (!currentTab.Equals("Batch"))
            {
                SaveStateValue("CurrentTab", "Batch");

                vResult += DisplayBatchInformation(p_Keys);
                //The dialog is shown only once, not again when the user navigates from Exception to Batch detail within the batch
                if (vResult.IsSuccess && GetStateValue("Flag") == null)
                {
                    SaveStateValue("Flag", "set");
                    string confirmationMessage = "";
                    vResult += Strings.LoadLocalString(ref confirmationMessage, this, "ChangePaymentStatus");
                    if (vResult.IsSuccess)
                    {
                        vResult += OpenMessageBox(confirmationMessage, CmdShowMessageBox.MessageBoxType.YesNo, OnClosedChangeBatchStatus);
                    }
                }
                //If no Unposted Payment exists in a Batch then this flag will be set but the dialog will not be displayed
                
            }
            return vResult;
        }
        #endregion OnClickBatchDetails (tab)

        #region OnClickBatchPayments (tab)

        /// <summary>
        /// Draws the Payments tab unless it is already current. It can swap in the payments tab
        /// control, refreshes the header text, and fills the payment-type lookup from the Billing
        /// config. It then binds a fresh pager over the batch's payments to the Grid control if
        /// found, else to its GridState. A null batch component yields NOPaymentBatch and skips the
        /// grid.
        /// </summary>
        public Result OnClickBatchPayments(params object[] p_Keys)
        {
            Result vResult = Result.Success;
            string currentTab = Converter.CastToString(GetStateValue("CurrentTab"));
            if (!currentTab.Equals("Payments"))
            {
                if (p_Keys.Length > 0)
                {
                    // Only a call that carries a tab key swaps the user control. Internal calls
                    // with no keys rebind data into the control already on the page.
                    vResult += FillTab(VContext.SourceID, Converter.CastToString(p_Keys[0]), PagePath + "/PaymentBatchInfoViewerBatchPaymentsTab.ascx");
                }
                this.SaveStateValue("CurrentTab", "Payments");

                #region Update Header Info
                IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

                if (paymentBatch != null)
                {
                    // The header goes to the live label when FindControl finds it, else through
                    // SetControlValueContaining. The text is "Batch # " + Number + " - " +
                    // Description, so Number 42 and Description Lockbox give "Batch # 42 -
                    // Lockbox".
                    Label lblBatchDescription = (Label)FindControl(GetDecoratedName("lblBatchDesc"));
                    if (lblBatchDescription != null)
                    {
                        lblBatchDescription.Text = "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description;
                    }
                    else
                    {
                        SetControlValueContaining("lblBatchDesc", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);
                    }

                    // The group area title takes the same text; the fallback sets both its value
                    // and its Title attribute.
                    GroupArea grpArea = (GroupArea)FindControl(GetDecoratedName("gaHeader"));
                    if (grpArea != null)
                    {
                        grpArea.Title = "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description;
                    }
                    else
                    {
                        SetControlValueContaining("gaHeader", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);
                        SetControlAttribute("gaHeader", "Title", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);
                    }
                }
                else
                {
                    vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "DisplayBatchInformation(): Null Payment Batch component.");
                } 
                #endregion Update Header Info

                #region Load the grid of associated payments
                if (vResult.IsSuccess)
                {
                    //Getting all the payment types and appending to the Payment methods for entire Adds & Modify
                    BillingConfig billingConfig = (BillingConfig)ServerApplication.ConfigContext.GetConfig("Billing");
                    // The AllPaymentType types element supplies the payment types; each entry's
                    // Value becomes a lookup key and its ID the text that is shown.
                    TypesConfigElement types = billingConfig.Config.Items.GetTypesElement("AllPaymentType");

                    //AddpaymentTypes to Dictionary which will be accessed for displaying appropriate PaymentMethod Descriptions in GoToRow Command Grid Row Display
                    IDictionary<string, string> paymentTypes = GetStateValue<IDictionary<string, string>>(AllPaymentTypesCompStateId);
                    // The live Grid control is preferred and the GridState is the fallback; if
                    // neither is found, an error result is added instead of binding.
                    Grid grdPayment = (Grid)FindControl(GetDecoratedName("gdPayment"));

                    GridState gdPayment = GetControlValueContaining(GetDecoratedName("gdPayment")) as GridState;

                    foreach (TypeConfigElement paymentType in types.Types)
                    {
                        if (!paymentTypes.ContainsKey(paymentType.Value))
                        {
                            paymentTypes.Add(paymentType.Value, paymentType.ID);
                        }
                    }

                    #region Update Grid
                    {
                        String paymentBatchKey = Converter.CastToString(GetStateValue("PaymentBatchKey"));
                        
                            {
                            // The key comes back from state as a string and is cast to int for the
                            // pager's WHERE clause.
                            FreeFormPager pager = GetFreeFormPagerForPayments(Converter.CastToInt(paymentBatchKey));

                            pager.AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);
                            //Backoffice changes : Show delete button depending on whether the Payment is eligible to delete or not
                            if (grdPayment != null)
                            {
                                // Delete is offered only for a batch that is not auto-posted and
                                // is still NotPosted. An auto-post batch, or one that is Selected,
                                // Pending or Posted, gets CanDelete false.
                                if (paymentBatch.IsAutoPost == true)
                                {
                                    grdPayment.CanDelete = false;
                                }
                                else if (paymentBatch.PostStatus.Equals(PaymentBatchPostFlag.NotPosted))
                                {
                                    grdPayment.CanDelete = true;
                                }
                                else
                                {
                                    grdPayment.CanDelete = false;
                                }
                                vResult += grdPayment.AddData(pager);

                            }
                            else if (gdPayment != null)
                            {
                                if (paymentBatch.IsAutoPost == true)
                                {
                                    gdPayment.CanDelete = false;
                                }
                                else if (paymentBatch.PostStatus.Equals(PaymentBatchPostFlag.NotPosted))
                                {
                                    gdPayment.CanDelete = true;
                                }
                                else
                                {
                                    gdPayment.CanDelete = false;
                                }
                                vResult += gdPayment.AddData(pager);

                            }
                            else
                            {
                                vResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "OnClickBatchPayments(): Unable to load Grid State.");
                            }
                            pager.EnableAutoPage();
                            // Only the GridState form is refreshed after binding; the Grid control
                            // path relies on AddData alone.
                            if (gdPayment != null)
                            {
                                gdPayment.Refresh(true);
                            }
                        } 
                    }
                    #endregion Update Grid

                #endregion Load the grid of associated payments
                }
            }
            return vResult;

        }
        #endregion OnClickBatchPayments (tab)

        #region GetFreeFormPagerForPayments
        /// <summary>
        /// Pager over the batch's payments ordered by PAYKEY. paykey 1 is excluded. The column
        /// aliases (PaymentMethod, gdPaymentKey, grdAcctKey) are the names the grid and
        /// AfterDataSourcePage read.
        /// </summary>
        private FreeFormPager GetFreeFormPagerForPayments(int batchKey)
        {
            string select = "select traceno TraceNumber,account.AccountNumber,payment.AccountNumber MismatchNumber,RECDDTTM ReceivedDate,Amount,method PaymentMethod,Status,paykey gdPaymentKey,account.accountkey grdAcctKey";
            string from = "from billing.payment payment inner join billing.account  on account.accountkey =payment.accountkey";
            // The WHERE clause is built by concatenating the int key, so batch 57 gives
            // "payment.paykey <> 1 and payment.BATCHKEY =57".
            string srchClause = "payment.paykey <> 1 and payment.BATCHKEY =" + batchKey;
            string orderBy = "ORDER BY PAYKEY asc";

            // The query runs through the current user's provider, and every page it fetches passes
            // through AfterDataSourcePage.
            FreeFormPager pager = new FreeFormPager(select, from, srchClause, orderBy, CurrentUser.GetProvider());
            pager.AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);
            return pager;
        }

        /// <summary>
        /// Handler for each fetched page. It replaces every row's PaymentMethod code with its
        /// display text, then calls AcceptChanges so the DataTable does not treat the rewritten
        /// values as pending edits.
        /// </summary>
        private void AfterDataSourcePage(object sender, PagerEventArgs e)
        {
            DataTable dataTable = ((FreeFormPager)e.Pager).DataTable;

            foreach (DataRow dataRow in dataTable.Rows)
            {
                dataRow["PaymentMethod"] = GetPaymentMethodDisplayText(Converter.CastToString(dataRow["PaymentMethod"]));
            }

            dataTable.AcceptChanges();
        }
        #endregion GetFreeFormPagerForPayments
        
        #endregion TabSelectionChanged

        #region OnClickDeletePayment
        /// <summary>
        /// Deletes the payment whose trace number matches the first deleted key in the grid state.
        /// The batch's payments are loaded first. DeletedKeys[0] assumes the grid reported at least
        /// one deletion. If no payment of the batch matches, nothing is deleted and the result is Success.
        /// </summary>
        public Result OnClickDeletePayment()
        {
            Result vResult = Result.Success;

            IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (paymentBatch != null)
            {
                GridState gdPayment = GetControlValueContaining("gdPayment") as GridState;

                // A missing grid state ends the method with Success and no error result.
                if (gdPayment != null)
                {
                    IPaymentCollection paymentCollection = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;
                    if (paymentCollection != null)
                    {
                        // The collection is scoped to this batch before Load, so only its payments
                        // are searched for the trace number.
                        paymentCollection.PaymentBatch = paymentBatch.BatchKey;
                        vResult += paymentCollection.Load();
                        Int32 paymentTraceNumber = Converter.CastToInt(Converter.CastToString(gdPayment.DeletedKeys[0]));

                        foreach (IPayment payment in paymentCollection)
                        {
                            if (payment.TraceNumber == paymentTraceNumber)
                            {
                                // On failure the loop stops at once and the failing Result is
                                // returned; the data is not reloaded and the grid is not rebound.
                                vResult = payment.Delete();
                                if (!vResult.IsSuccess)
                                {
                                    break;
                                }

                                vResult += LoadData();
                                if (!vResult.IsSuccess)
                                {
                                    break;
                                }

                                // Batch is stored so OnClickBatchPayments passes its guard and
                                // rebinds the grid without the deleted row. The break ends the
                                // search, since one match is all that is handled.
                                this.SaveStateValue("CurrentTab", "Batch");
                                vResult += OnClickBatchPayments();
                                break;
                            }
                        }
                    }
                    else
                    {
                        vResult += new Result(this, ResultCodesApplet.NOPaymentCollection, ResultSeverity.Error, "OnClickDeletePayment(): Null Payment Collection component.");
                    }
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "OnClickDeletePayment(): Null Payment Batch component.");
            }

            return vResult;
        }
        #endregion OnClickDeletePayment

        #region OnClickModifyBatchInfo
        /// <summary>
        /// Opens the modify applet with the key from state; when it closes, OnModifyBatchInfoClose
        /// reloads the batch and redraws the details.
        /// </summary>
        public Result OnClickModifyBatchInfo()
        {
            Result vResult = Result.Success;

            vResult += CallChildApplet("Welririx.Billing.PaymentBatchInfoViewerModifyBatchInfoApplet", new EventDelegate(OnModifyBatchInfoClose), Converter.CastToString(GetStateValue("PaymentBatchKey")));

            return vResult;
        }
        #endregion OnClickModifyBatchInfo

        #region OnClickVoidPaymentBatch
        //Summary: Method to invoke Void Message Box
        public Result OnClickVoidPaymentBatch()
        {
            Result vResult = Result.Success;
            string confirmationMessage = "";
            // Only opens the Yes/No box; the void itself happens in OnClosedVoidConfirmation.
            vResult += Strings.LoadLocalString(ref confirmationMessage, this, "ConfirmVoidBatch");
            if (vResult.IsSuccess)
            {
                vResult += OpenMessageBox(confirmationMessage, CmdShowMessageBox.MessageBoxType.YesNo, OnClosedVoidConfirmation);
            }
            return vResult;
        }

        //Summary: Method to check the result from Void Message Box and to either Void/Exitout of Payment Batch.
        public Result OnClosedVoidConfirmation(params object[] obj)
        {
            Result vResult = Result.Success;
            //If TRUE : Retrieve the associated payments and delete
            if (obj.Length > 0 && Converter.CastToString(obj[0]).ToUpper().Equals("YES"))
            {
                IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
                IPaymentCollection paymentCollection = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;

                bool toVoidPayment = false;

                DataSet dtSet = new DataSet();
                // A batch with any posted payment is not voided: the CannotVoidBatch notice is
                // shown and nothing is saved. Otherwise the batch records the voiding employee and
                // time, becomes Void and is saved. The details redraw then shows the void status,
                // and the void and modify links no longer appear.
                paymentCollection.LoadPostedPaymentsforBatch(paymentBatch.BatchKey, ref dtSet);
                if (dtSet.Tables[0].Rows.Count > 0)
                {
                    toVoidPayment = true;
                }
                if (toVoidPayment)
                {
                    string voidPaymentWarning = "";
                    vResult += Strings.LoadLocalString(ref voidPaymentWarning, this, "CannotVoidBatch");
                    if (vResult.IsSuccess)
                    {
                        vResult += OpenMessageBox(voidPaymentWarning, CmdShowMessageBox.MessageBoxType.OK);
                    }
                }
                else
                {
                    paymentBatch.VoidedBy = CurrentUser.Employee;
                    // DateTime.Now is the local clock, unlike the posting schedule, which takes
                    // its time from ServerApplication.GetDateNow.
                    paymentBatch.VoidedDate = System.DateTime.Now;
                    paymentBatch.BatchStatus = PaymentBatchStatus.Void;
                    vResult += paymentBatch.Update();
                    if (vResult.IsSuccess)
                    {
                        vResult += DisplayBatchInformation();
                    }
                }
            }

            return vResult;
        } 
        #endregion OnClickVoidPaymentBatch

        #region OnPaymentInfoViewerClick
        //Summary: OnClick event handler for the applet buttons bound to call payment infoviewers
        public Result OnPaymentInfoViewerClick()
        {
            Result vResult = Result.Success;

            // Same shape as OnAccountInfoviewerClick, but it reads the Payment.PaymentKey column
            // and opens the payment viewer.
            GridState paymentGridState = (GridState)GetControlValueContaining("gdPayment");
            if (paymentGridState != null)
            {
                if (paymentGridState.SelectedRows.Count > 0)
                {
                    GridState.GridRow grdRow = paymentGridState.SelectedRows[0];
                    String grdPaymentKey = Converter.CastToString(grdRow.Cells["Payment.PaymentKey"].Value);
                    vResult += CallChildApplet(m_PAYMENTInfoViewerMoniker, null, grdPaymentKey);
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Grid state could not be referenced in OnPaymentInfoViewerClick.");
            }

            return vResult;
        }
        #endregion OnPaymentInfoViewerClick

        #region OnModifyBatchInfoClose
        /// <summary>
        /// Close callback of the modify applet; p_Flag is not read. It reloads the batch, then sets
        /// CurrentTab to Payments so that OnClickBatchDetails, which skips its work when Batch is
        /// current, redraws the details with the edited values.
        /// </summary>
        public Result OnModifyBatchInfoClose(params object[] p_Flag)
        {
            Result vResult = Result.Success;
            vResult += LoadData();

            if (vResult.IsSuccess)
            {
                this.SaveStateValue("CurrentTab", "Payments");
                vResult += OnClickBatchDetails();
            }

            return vResult;
        }
        #endregion OnModifyBatchInfoClose


        #region OnClickUnpostPaymentBatch
        /// <summary>
        /// Reloads the batch by its current key first. Only when a row is found is the unpost
        /// applet opened with the batch key, and OnCloseUnpostPaymentBatch runs when it closes. A
        /// no-data-found result returns without opening anything.
        /// </summary>
        public Result OnClickUnpostPaymentBatch()
        {
            Result vResult = Result.Success;
            IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
            if (paymentBatch != null)
            {
                vResult += paymentBatch.LoadByKey();
                if (vResult.IsSuccess && !vResult.IsNoDataFound)
                {
                    vResult += CallChildApplet("Welririx.Billing.UnpostPaymentBatchApplet", new EventDelegate(OnCloseUnpostPaymentBatch), paymentBatch.BatchKey);
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "NULL PaymentBatch component in OnClickUnpostPaymentBatch().");
            }
            return vResult;
        }

        /// <summary>
        /// After unposting, the batch is reloaded and the unpost link's Visible attribute is reset.
        /// The payment collection is then reloaded for this batch and the details are redrawn.
        /// </summary>
        public Result OnCloseUnpostPaymentBatch(params object[] p_objUnpostPaymentBatch)
        {
            Result vResult = Result.Success;
            IPaymentBatch paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
            if (paymentBatch != null)
            {
                vResult += paymentBatch.LoadByKey();
                if (vResult.IsSuccess && !vResult.IsNoDataFound)
                {
                    // methodDisabled starts at NullDefault.BoolDefault. It becomes false for a
                    // NotPosted batch, and true when the batch is past NotPosted and any payment
                    // has a status other than REVERS, ALERT or UNMATCH. The value is sent as the
                    // Visible attribute of lblUnPostPayment, so a posted batch whose payments are
                    // all REVERS keeps the default.
                    bool methodDisabled = NullDefault.BoolDefault;
                    if (paymentBatch.PostStatus == PaymentBatchPostFlag.NotPosted)
                    {
                        methodDisabled = false;
                    }
                    else
                    {
                        foreach (IPayment payment in paymentBatch.Payments)
                        {
                            if (!payment.Status.Equals("REVERS") && !payment.Status.Equals("ALERT") && !payment.Status.Equals("UNMATCH"))
                            {
                                methodDisabled = true;
                                break;
                            }
                        }
                    }

                    // The attribute change is queued on the page as a command; no control object
                    // is touched here.
                    vResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblUnPostPayment"), "Visible", methodDisabled));

                    IPaymentCollection payments = CompList.GetByID(m_PAYMENTS) as IPaymentCollection;
                    if (payments != null)
                    {
                        payments.PaymentBatch = paymentBatch.BatchKey;
                        vResult += payments.Load();
                    }

                    // As after the modify dialog, the details are redrawn so that the unposted state shows.
                    this.SaveStateValue("CurrentTab", "Payments");
                    vResult += OnClickBatchDetails();
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "NULL PaymentBatch component in OnClickUnpostPaymentBatch().");
            }

            return vResult;
        }
        #endregion OnClickUnpostPaymentBatch

        #endregion InitView

        #region Exception and Log Tab

        /// <summary>
        /// Switches to the exception tab unless it is already shown. Rendering swaps in the
        /// exception control and binds both exception grids.
        /// </summary>
        public Result OnClickExceptionTab(params object[] p_objKeys)
        {
            Result vResult = Result.Success;

            string _CurrentTab = Converter.CastToString(GetStateValue("CurrentTab"));
            if (!_CurrentTab.Equals("EXCEPTION"))
            {
                this.SaveStateValue("CurrentTab", "EXCEPTION");
                vResult += RenderExceptionTab(p_objKeys);
            }

            return vResult;
        }
        /// <summary>
        /// Same guard for the log tab, whose rendering binds the batch-manager log grid.
        /// </summary>
        public Result OnClickLogTab(params object[] p_objKeys)
        {
            Result vResult = Result.Success;

            string _CurrentTab = Converter.CastToString(GetStateValue("CurrentTab"));
            if (!_CurrentTab.Equals("LOG"))
            {
                this.SaveStateValue("CurrentTab", "LOG");
                vResult += RenderLogTab(p_objKeys);
            }

            return vResult;
        }
        /// <summary>
        /// Stores EXCEPTION as the current tab, then loads the control. With a key it goes into the
        /// calling tab; without one it goes to tbBatchPayment/tabExceptions, which is the path
        /// taken when navigation restores this tab. Grids are bound only after the control is in
        /// place, since BindGrid finds them by id.
        /// </summary>
        private Result RenderExceptionTab(params object[] keys)
        {
            Result result = Result.Success;
            this.SaveStateValue("CurrentTab", "EXCEPTION");
            IPaymentBatch payBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (payBatch != null)
            {
                if (keys.Length > 0)
                {
                    result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]), PagePath + "/" + m_PAYBATCHINFOVIEWEREXCEPTIONPage);
                }
                else
                {
                    result += FillTab("tbBatchPayment", "tabExceptions", PagePath + "/" + m_PAYBATCHINFOVIEWEREXCEPTIONPage);
                }
                if (result.IsSuccess)
                {
                    result += LoadPayBatchExceptions();
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Unable to Swap PaymentBatchInfoViewerBatchExceptionTab in RenderException().");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "PayBatch component is null in RenderException().");
            }

            return result;
        }


        /// <summary>
        /// Follows the same steps as RenderExceptionTab, with the log control placed in the tabLog
        /// page and the log grid bound afterwards.
        /// </summary>
        private Result RenderLogTab(params object[] keys)
        {
            Result result = Result.Success;
            this.SaveStateValue("CurrentTab", "LOG");
            IPaymentBatch payBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (payBatch != null)
            {
                if (keys.Length > 0)
                {
                    result += FillTab(VContext.SourceID, Converter.CastToString(keys[0]), PagePath + "/" + m_PAYBATCHINFOVIEWERLOGPage);
                }
                else
                {
                    result += FillTab("tbBatchPayment", "tabLog", PagePath + "/" + m_PAYBATCHINFOVIEWERLOGPage);
                }
                if (result.IsSuccess)
                {
                    result += LoadPayBatchLog();
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Unable to Swap PaymentBatchInfoViewerBatchExceptionTab in RenderException().");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "PayBatch component is null in RenderException().");
            }
            return result;
        }
        /// <summary>
        /// User exceptions are bound as loaded data. System exceptions get a pager whose BeforePage
        /// handler maps the grid's sort to an ORDER BY, and that grid is bound only if the user
        /// grid bound successfully.
        /// </summary>
        private Result LoadPayBatchExceptions()
        {
            Result result = Result.Success;

            IPaymentBatch payBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (payBatch != null)
            {


                result += BindGrid(m_USEREXCEPTIONSGRID, ProcessLog.LoadUserExceptions(payBatch.BatchKey, UserExceptionProcessType.PaymentBatch, CurrentUser));
                if (result.IsSuccess)
                {
                    FreeFormPager pagerPayBatchSystemExceptions = ProcessLog.GetSystemExceptions(payBatch.BatchKey, UserExceptionProcessType.PaymentBatch);

                    pagerPayBatchSystemExceptions.BeforePage += OnBeforeSystemExceptionGridPage;
                    result += BindGrid(m_SYSTEMEXCEPTIONSGRID, pagerPayBatchSystemExceptions);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Null object PayBatch in CompList in LoadExceptions().");
            }

            return result;


        }


        /// <summary>
        /// Before each system-exception page is fetched, this takes the pager's first sort field.
        /// Only when that field equals a column ID in the grid state is OrderBy rewritten with it,
        /// so Code ascending gives " ORDER BY Code ASC" and an unmatched field leaves OrderBy
        /// unchanged. Any exception, including one from a missing grid state, is wrapped in a
        /// Result with code -1 and rethrown as ResultException.
        /// </summary>
        public void OnBeforeSystemExceptionGridPage(object sender, PagerEventArgs e)
        {
            Result vResult = Result.Success;
            try
            {
                GridState gridState = GetControlValContaining<GridState>(m_SYSTEMEXCEPTIONSGRID);
                FreeFormPager pager = sender as FreeFormPager;
                if (pager != null && pager.CurrentSort != null && pager.CurrentSort.Length > 0)
                {
                    string gs_Key = pager.CurrentSort[0].Field;
                    foreach (GridColumn column in gridState.Columns)
                    {
                        if (gs_Key == column.ID)
                        {
                            if (pager.CurrentSort[0].Direction == OrderByDirection.Ascending)
                            {
                                pager.OrderBy = string.Format(_SortAsc, column.ID);
                            }
                            else
                            {
                                pager.OrderBy = string.Format(_SortDesc, column.ID);
                            }
                            break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                vResult = new Result(-1, ResultSeverity.Error, ex);
            }
            if (!vResult.IsSuccess)
            {
                throw new ResultException(vResult);
            }

        }
        
        /// <summary>
        /// The log is looked up by the batch's ScheduleId.ScheduleKey rather than by BatchKey.
        /// </summary>
        private Result LoadPayBatchLog()
        {
            Result result = Result.Success;

            IPaymentBatch payBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (payBatch != null)
            {

                result += BindGrid(m_LOGGRID, ProcessLog.LoadBatchManagerLog(payBatch.ScheduleId.ScheduleKey, CurrentUser));

            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Null object PayBatch in CompList in LoadExceptions().");
            }

            return result;


        }
        /// <summary>
        /// Looks the grid up by its plain id, without GetDecoratedName, and passes any data source,
        /// loaded data or a pager, to AddData. A missing control gives FAILOperation.
        /// </summary>
        private Result BindGrid(string gridName, object data)
        {
            Result vResult = Result.Success;
            Grid gridControl = FindControl(gridName) as Grid;
            if (gridControl != null)
            {
                vResult += gridControl.AddData(data);
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Grid control not found in BindGrid().");
            }
            return vResult;
        }

        /// <summary>
        /// Draws the Batch Details tab. It swaps in the details control, into the calling tab when
        /// a key is given and otherwise into tbBatchPayment/tabBatchDetails. It then writes the
        /// header and rebuilds the status, details, comments and exception sections in that order,
        /// each only while every earlier step succeeded.
        /// </summary>
        private Result DisplayBatchInformation(params object[] p_Keys)
        {
            Result vResult = Result.Success;
            IPaymentBatch paymentBatch = null;

            if (p_Keys.Length > 0)
            {
                vResult += FillTab(VContext.SourceID, Converter.CastToString(p_Keys[0]), PagePath + "/PaymentBatchInfoViewerBatchDetailsTab.ascx");
            }
            else
            {
                vResult += FillTab("tbBatchPayment", "tabBatchDetails", PagePath + "/PaymentBatchInfoViewerBatchDetailsTab.ascx");
            }

            if (vResult.IsSuccess)
            {
                paymentBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

                if (paymentBatch == null)
                {
                    vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "DisplayBatchInformation(): Null Payment Batch component.");
                }
            }

            if (vResult.IsSuccess)
            {
                #region Update Header Info
                Label lblBatchDescription = (Label)FindControl(GetDecoratedName("lblBatchDesc"));
                if (lblBatchDescription != null)
                {
                    lblBatchDescription.Text = "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description;
                }
                else
                {
                    SetControlValueContaining("lblBatchDesc", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);
                }

                GroupArea grpArea = (GroupArea)FindControl(GetDecoratedName("gaHeader"));
                if (grpArea != null)
                {
                    grpArea.Title = "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description;
                }
                else
                {
                    SetControlValueContaining("gaHeader", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);
                    SetControlAttribute("gaHeader", "Title", "Batch # " + paymentBatch.Number + " - " + paymentBatch.Description);

                }
                #endregion Update Header Info

                #region Update Info Section
                //Summary: update batch status.
                if (vResult.IsSuccess)
                {
                    vResult += DisplayStatusSection(paymentBatch);
                } //Summary: update batch details.
                if (vResult.IsSuccess)
                {
                    vResult += DisplayDetailsSection(paymentBatch);
                } //Summary: display payment batch comments.
                //Load and display payment batch COMMENTS, if exists
                if (vResult.IsSuccess)
                {
                    vResult += DisplayCommentsSection(paymentBatch);
                }   //Summary: Display payment batch exceptions, if any.
                if (vResult.IsSuccess)
                {
                    vResult += DisplayExceptionSection(paymentBatch);
                }   
                #endregion Update Info Section
            }

            return vResult;
        }



        /// <summary>
        /// Rebuilds the status group area from scratch on every call, so links from an earlier
        /// state disappear. Depending on the batch it adds the status text, a Modify link, posting
        /// details with an Unpost link and unmatched count or readiness text, the auto-post note
        /// and a Void link. The third AddLabel argument names a handler method of this class, so it
        /// must follow any rename.
        /// </summary>
        private Result DisplayStatusSection(IPaymentBatch paymentBatch)
        {
            Result vResult = Result.Success;

            // If the group area is not on the page, nothing is drawn and Success is returned.
            GroupArea batchStatusSection = FindControl(m_BATCHSTATUSSECTIONGroupArea) as GroupArea;
            if (batchStatusSection != null)
            {
                //Clear out all Controls bound in GroupArea
                batchStatusSection.Controls.Clear();
                DynamicGUI dynGUI = new DynamicGUI(batchStatusSection);

                // An Undefined status shows no status line, but the rest of the section is still
                // built.
                if (paymentBatch.BatchStatus != PaymentBatchStatus.Undefined)
                {
                    String batchStatus = NullDefault.StringDefault;
                    //Case for Void batch
                    if (paymentBatch.BatchStatus == PaymentBatchStatus.Void)
                    {
                        // Void batches show who voided and when; a null voider name prints as
                        // empty, and the date uses DateTime's default string form. The leading
                        // &nbsp; entities indent each line when rendered.
                        batchStatus = "&nbsp;&nbsp;&nbsp;" + paymentBatch.BatchStatus.ToString() + " by " + (paymentBatch.VoidedBy.Name ?? string.Empty) + " on " + paymentBatch.VoidedDate;
                    }
                    //Summary: Display payment batch Still building or OPEN
                    else
                    {
                        batchStatus = "&nbsp;&nbsp;&nbsp;" + paymentBatch.BatchStatus.ToString() ;
                    }
                    //Displaying Batch Status data in a text template
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttPaymentBatchStatus", "lblPaymentBatchStatus", batchStatus, m_BATCHSTATUSSECTIONGroupArea, "Payment Batch Status");

                }
                //Displaying Modify Batch Button
                if (CurrentUser.HasAccess((int)BillingAccessRoleType.EditPaymentBatch))
                {
                    // Modify is offered to EditPaymentBatch users for auto-post batches or
                    // not-yet-posted ones, and never for void batches.
                    if (paymentBatch.IsAutoPost == true || (paymentBatch.IsAutoPost == false && paymentBatch.PostStatus.Equals(PaymentBatchPostFlag.NotPosted)))
                    {
                        if (!paymentBatch.BatchStatus.Equals(PaymentBatchStatus.Void))
                        {

                            vResult += dynGUI.AddLabel("lblBatchModify", "Modify Batch Information", "OnClickModifyBatchInfo", true, DynamicGUI.ControlAlignment.Left, false, 150, "Modifies Payment Batch Information");
                        }
                    }
                }
                // Posting details appear only for batches past NotPosted that are not void. The
                // switch compares the enum's name: Posted, Selected and Pending get text, and any
                // other value adds the template with the unchanged default string.
                if (paymentBatch.PostStatus != PaymentBatchPostFlag.NotPosted && paymentBatch.BatchStatus != PaymentBatchStatus.Void)
                {
                    String postedStatus = NullDefault.StringDefault;
                    switch (paymentBatch.PostStatus.ToString())
                    {
                        case "Posted":
                            {
                                postedStatus = postedStatus + "&nbsp;&nbsp;&nbsp;Posted ";
                                // A default PostedDateTime prints as "..."; otherwise the short
                                // date and short time of the current culture are used. The "by"
                                // part is added only when the poster's name is non-blank after
                                // trimming.
                                if (paymentBatch.PostedDateTime.Equals(NullDefault.DateTimeDefault))
                                {
                                    postedStatus += " on " + "...";
                                }
                                else
                                {
                                    postedStatus += " on " + paymentBatch.PostedDateTime.ToShortDateString() + " at " + paymentBatch.PostedDateTime.ToShortTimeString();
                                }
                                string postedBy = paymentBatch.PostedBy.Name ?? string.Empty;
                                if (postedBy.Trim().Length > 0)
                                {
                                    postedStatus = postedStatus + " by " + postedBy;
                                }
                            }
                            break;
                        case "Selected":
                            postedStatus = postedStatus + "&nbsp;&nbsp;&nbsp;Selected for posting";
                            break;
                        case "Pending": //not allow for Update/Modify
                            postedStatus = postedStatus + "&nbsp;&nbsp;&nbsp;Being posted";
                            break;
                        default:
                            break;
                    }
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchPosted", "lblBatchPosted", postedStatus, m_BATCHSTATUSSECTIONGroupArea, "Payment Batch Posting Information");
                    //Unposting Button
                    if (paymentBatch.PostStatus.Equals(PaymentBatchPostFlag.Posted))
                    {
                        // The Unpost link is hidden when every payment is REVERS, ALERT or
                        // UNMATCH. The loop keeps true while those statuses continue and stops
                        // with false at the first other status. An empty payment list leaves
                        // false, so the link shows. For example, REVERS then UNMATCH hides it,
                        // while REVERS then any other status shows it.
                        bool methodDisabled = false;
                        foreach (IPayment payment in paymentBatch.Payments)
                        {
                            if (payment.Status.Equals("REVERS") || payment.Status.Equals("ALERT") || payment.Status.Equals("UNMATCH"))
                            {
                                methodDisabled = true;
                            }
                            else
                            {
                                methodDisabled = false;
                                break;
                            }
                        }
                        if (methodDisabled == false && CurrentUser.HasAccess((int)BillingAccessRoleType.EditPaymentBatch))
                        {
                            vResult += dynGUI.AddLabel("lblUnPostPayment", "Unpost Payment Batch", "OnClickUnpostPaymentBatch", true, DynamicGUI.ControlAlignment.Left, false, 150, "Perform a payment Reversal on every payment in the batch.");
                        }                        
                        // The unmatched count appears only for posted batches with at least one
                        // unmatched payment.
                        if (paymentBatch.UnmatchedPaymentsCount > 0)
                        {
                            String UnmatchedPaymentCount = "&nbsp;&nbsp;&nbsp;" + paymentBatch.UnmatchedPaymentsCount + " unmatched payment(s)";
                            vResult += AddPaymentBatchTextTemplate(dynGUI, "ttUnmatchedPaymentsCount", "lblUnmatchedPaymentsCount", UnmatchedPaymentCount, m_BATCHSTATUSSECTIONGroupArea, "Number of Unmatched Payments");
                        }
                    }
                    
                }
                //Ready to Post : SUMMARY: Display CALCULATED payment batch CREATEION COMPLETENESS information 
                else
                {
                    // This branch covers NotPosted batches and void ones. Void batches add nothing
                    // here; the others show IsReadyToPost as Ready or Not Ready to Post.
                    String readyToPostDetail = NullDefault.StringDefault;
                    if (paymentBatch.BatchStatus != PaymentBatchStatus.Void)
                    {
                        if (paymentBatch.IsReadyToPost)
                        {
                            readyToPostDetail = "&nbsp;&nbsp;&nbsp;Ready to Post";
                        }
                        else
                        {
                            readyToPostDetail = "&nbsp;&nbsp;&nbsp;Not Ready to Post";
                        }
                        vResult += AddPaymentBatchTextTemplate(dynGUI, "ttReadyToPost", "lblReadyToPost", readyToPostDetail, m_BATCHSTATUSSECTIONGroupArea, "Payment Batch Readiness for  Posting Information");

                    }
                }
                
                //AutoPost Status Information
                {
                    // Auto-post batches always carry this note, whatever their posting or void
                    // state.
                    if (paymentBatch.IsAutoPost)
                    {
                        String autoPostDetail = "&nbsp;&nbsp;&nbsp;" + "Post Payments Upon Receipt";
                        vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchAutoPosted", "lblBatchAutoPosted", autoPostDetail, m_BATCHSTATUSSECTIONGroupArea, "Payment Batch AutoPost Information");
                    }
                    //Summary: Display the void control for batches that are neither posted nor void
                    if (!paymentBatch.PostStatus.Equals(PaymentBatchPostFlag.Posted) && !paymentBatch.BatchStatus.Equals(PaymentBatchStatus.Void))
                    {
                        // Selected and Pending batches still get the Void link; only Posted or
                        // already void batches lose it.
                        if (CurrentUser.HasAccess((int)BillingAccessRoleType.EditPaymentBatch))
                        {
                            vResult += dynGUI.AddLabel("lblVoidBatch", "Void Payment Batch", "OnClickVoidPaymentBatch", true, DynamicGUI.ControlAlignment.Left, false, 150, "Voids Payment Batch Data");
                        }
                    }
                }
            }

            return vResult;
        }

        /// <summary>
        /// Rebuilds the details area with the computed amount and count, the open date range, the
        /// source, the cash drawer group, reported totals, and back-office or portal markers.
        /// </summary>
        private Result DisplayDetailsSection(IPaymentBatch paymentBatch)
        {
            Result vResult = Result.Success;

            int paymentCount = NullDefault.IntDefault;
            double paymentAmount = NullDefault.DoubleDefault;

            GroupArea batchDetailSection = FindControl(m_BATCHDETAILSECTIONGroupArea) as GroupArea;
            if (batchDetailSection != null)
            {
                //Clear out all Controls bound in GroupArea
                batchDetailSection.Controls.Clear();
                DynamicGUI dynGUI = new DynamicGUI(batchDetailSection);
                if (paymentBatch != null)
                {
                    paymentCount = NullDefault.IntDefault;
                    paymentAmount = NullDefault.DoubleDefault;
                    // Count and amount come back through the ref arguments; the line is added only
                    // if that call succeeds.
                    vResult += paymentBatch.GetPaymentsCountAndAmount(ref paymentCount, ref paymentAmount);

                    if (vResult.IsSuccess)
                    {
                        // The plural s is dropped only for exactly one payment, so zero prints "0
                        // payments". The amount uses the current culture's currency format, so 150
                        // in 2 payments gives "Contains $150.00 in 2 payments" under en-US.
                        string plural = "s";
                        if (paymentCount == 1)
                        {
                            plural = "";
                        }
                        String batchContains = "&nbsp;&nbsp;&nbsp;Contains " + String.Format("{0:C}", paymentAmount) + " in " + paymentCount + " payment" + plural;
                        vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchContains", "lblBatchContains", batchContains, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Amount and Payment Count Information");

                    }
                }

                //Batch Date Range Details
                String batchDateRange = "&nbsp;&nbsp;&nbsp;Open " + "from ";

                // An unset FromDateTime or ToDateTime, equal to NullDefault.DateTimeDefault,
                // prints as "..." padded with &nbsp;, so an open-ended batch reads "Open from" its
                // start "to ...".
                if (paymentBatch.FromDateTime.Equals(NullDefault.DateTimeDefault))
                {
                    batchDateRange += "&nbsp;" + "..." + "&nbsp;";
                }
                else
                {
                    batchDateRange += paymentBatch.FromDateTime.ToShortDateString() + " at " + paymentBatch.FromDateTime.ToShortTimeString();
                }

                batchDateRange += " to ";

                if (paymentBatch.ToDateTime.Equals(NullDefault.DateTimeDefault))
                {
                    batchDateRange += "&nbsp;" + "..." + "&nbsp;";
                }
                else
                {
                    batchDateRange += paymentBatch.ToDateTime.ToShortDateString() + " at " + paymentBatch.ToDateTime.ToShortTimeString();
                }
                vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchDateRange", "lblBatchDateRange", batchDateRange, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Open / Close Information");


                var batchSource = new System.Text.StringBuilder("&nbsp;&nbsp;&nbsp;Source: ");
                // The code is upper-cased. A blank code shows "..." alone. A code without a
                // description is followed directly by "...", as in "Source:  ABC...". Otherwise
                // the code and description are shown separated by spaces.
                string sourceCode = Converter.CastToString(paymentBatch.Source.Code).ToUpper();
                if (!string.IsNullOrWhiteSpace(sourceCode))
                {
                    batchSource.AppendFormat(" {0}", sourceCode);
                    string sourceDescription = Converter.CastToString(paymentBatch.Source.Description);
                    if (sourceDescription.Length > 0)
                    {
                        batchSource.AppendFormat(" {0}", sourceDescription);
                    }
                    else
                    {
                        batchSource.Append("...");
                    }
                }
                else
                {
                    batchSource.Append("...");
                }
                vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchSource", "lblBatchSource", batchSource.ToString(), m_BATCHDETAILSECTIONGroupArea, "Payment Batch Source Information");


                // The drawer group is shown only under the Cashiering license and with a non-blank
                // code; the check trims the code and the display upper-cases it.
                if (CurrentUser.HasLicense("Cashiering"))
                {
                    if (paymentBatch.DrawerBatchGroup.Code.Trim() != "")
                    {
                        var batchGroup = "&nbsp;&nbsp;&nbsp;Cash Drawer Group: " + Converter.CastToString(paymentBatch.DrawerBatchGroup.Code).ToUpper();
                        vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchGroup", "lblBatchGroup", batchGroup, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Group Information");
                    }
                }
                //Reported Amount and Payment Count information
                if (paymentBatch.BatchAmount > 0 && paymentBatch.BatchCount > 0)
                {
                    // Reported totals appear only when both the reported amount and the reported
                    // count are positive, with the same singular rule as the computed line.
                    string plural = "s";
                    if (paymentBatch.BatchCount == 1)
                    {
                        plural = "";
                    }
                    String batchReported = "&nbsp;&nbsp;&nbsp;Reported " + String.Format("{0:C}", paymentBatch.BatchAmount) + " in " + Converter.CastToString(paymentBatch.BatchCount) + " payment" + plural;
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchReported", "lblBatchReported", batchReported, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Reported Amount and Payment Count Information");

                }
                //Summary: Display Back-Office Batch information for back-office batches
                if (paymentBatch.IsBackOfficeBatch == true)
                {
                    // The back-office and portal markers are independent, so a batch flagged as
                    // both shows both lines.
                    var batchBOB = "&nbsp;&nbsp;&nbsp;Back-Office Batch";
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchBOB", "lblBatchBOB", batchBOB, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Back-Office Information");

                }
                //Summary: Display Dynamic Portal Batch information for dynamic portal batches
                if (paymentBatch.IsForDynamicPortal == true)
                {
                    var batchDyP = "&nbsp;&nbsp;&nbsp;Dynamic Portal Batch";
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchDyP", "lblBatchDyP", batchDyP, m_BATCHDETAILSECTIONGroupArea, "Payment Batch Group Area Information");
                }
            }

            return vResult;
        }

        /// <summary>
        /// The comment text counts as empty when it has zero length, is a lone br tag, or is two
        /// carriage returns followed by a tab. In that case the whole area is hidden instead of
        /// rebuilt.
        /// </summary>
        private Result DisplayCommentsSection(IPaymentBatch paymentBatch)
        {
            Result vResult = Result.Success;

            GroupArea batchCommentSection = FindControl(m_BATCHCOMMENTSECTIONGroupArea) as GroupArea;
            if (batchCommentSection != null)
            {
                if (paymentBatch.Comments.Text.Length > 0 && paymentBatch.Comments.Text != "<br>" && paymentBatch.Comments.Text != "\r\r\t")
                {  
                    //Clear out all Controls bound in GroupArea
                    batchCommentSection.Controls.Clear();
                    DynamicGUI dynGUI = new DynamicGUI(batchCommentSection);
                    var batchComments = paymentBatch.Comments.Text;
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchComments", "lblBatchComments", batchComments, m_BATCHCOMMENTSECTIONGroupArea, "Payment Batch Comments");

                }
                else
                {
                    batchCommentSection.Visible = false;
                }
            }

            return vResult;
        }

        /// <summary>
        /// Both counts are fetched before the group area is looked up, and their sum is shown: 2
        /// system and 3 user exceptions give "5 exceptions identified during the process". With
        /// none, the area is hidden.
        /// </summary>
        private Result DisplayExceptionSection(IPaymentBatch paymentBatch)
        {
            Result vResult = Result.Success;
            int systemExceptionCount = ProcessLog.GetSystemExceptionsCount(paymentBatch.BatchKey,UserExceptionProcessType.PaymentBatch,CurrentUser);
            GroupArea batchExceptionSection = FindControl(m_BATCHEXCEPTIONSECTIONGroupArea) as GroupArea;
            int userExceptionCount = ProcessLog.GetUserExceptionsCount(paymentBatch.BatchKey, UserExceptionProcessType.PaymentBatch, CurrentUser);

            if (batchExceptionSection != null)
            {
                if(systemExceptionCount > 0 || userExceptionCount > 0)
                {
                    //Clear out all Controls bound in GroupArea
                    batchExceptionSection.Controls.Clear();
                    DynamicGUI dynGUI = new DynamicGUI(batchExceptionSection);
                    vResult += AddPaymentBatchTextTemplate(dynGUI, "ttBatchExceptions", "lblBatchExceptions", Converter.CastToString(systemExceptionCount + userExceptionCount) + " exceptions identified during the process", m_BATCHEXCEPTIONSECTIONGroupArea, "Payment Batch Exceptions Information");
                }
                //Hides the Exception information if payment batch does not have exceptions
                else
                {
                    batchExceptionSection.Visible = false;
                }
            }

            return vResult;
        }

        /// <summary>
        /// Each line of a section is a text template with format {0} and width 400, holding one
        /// label of width 370. SetParent is switched to the template so the label lands inside it.
        /// It is then switched back to the group area so the next template is added beside this
        /// one, not nested in it.
        /// </summary>
        private Result AddPaymentBatchTextTemplate(DynamicGUI dynamicGui, String textTemplateId, String labelId, String labelText, String groupAreaId, String toolTip)
        {
            Result vResult = Result.Success;
            vResult += dynamicGui.AddTextTemplate(textTemplateId, "{0}", 400, true);
            dynamicGui.SetParent(textTemplateId);
            vResult += dynamicGui.AddLabel(labelId, labelText, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Top, false, 370, toolTip);
            dynamicGui.SetParent(groupAreaId);
            return vResult;
        }

        /// <summary>
        /// Reloads the batch component from the key in state, so callers must have saved
        /// PaymentBatchKey first. The key is cast to int, set as BatchKey, and LoadByKey loads the
        /// component that the display and action handlers then read.
        /// </summary>
        private Result LoadData()
        {
            Result vResult = Result.Success;
            string payBatchKey = NullDefault.StringDefault;

            //** Load the PaymentBatch component
            IPaymentBatch payBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;

            if (payBatch != null)
            {
                payBatchKey = Converter.CastToString(GetStateValue("PaymentBatchKey"));
                if (vResult.IsSuccess)
                {
                    payBatch.BatchKey = Converter.CastToInt(payBatchKey);
                    vResult += payBatch.LoadByKey();
                }
            }
            else
            {
                vResult += new Result(this, ResultCodesApplet.NOPaymentBatch, ResultSeverity.Error, "LoadData(): Null Payment Batch component.");
            }
            return vResult;
        }

        /// <summary>
        /// Maps a stored payment method to its display text through the state dictionary. Unknown
        /// codes, or a dictionary missing from state, return the input unchanged. For example, with
        /// a config entry of Value X1 and ID Y1, X1 becomes Y1 and Z9 stays Z9.
        /// </summary>
        private string GetPaymentMethodDisplayText(string paymentMethod)
        {
            IDictionary<string, string> allPaymentTypesInSystem = GetStateValue<IDictionary<string, string>>(AllPaymentTypesCompStateId);
            if (allPaymentTypesInSystem != null)
            {
                return allPaymentTypesInSystem.ContainsKey(paymentMethod) ? allPaymentTypesInSystem[paymentMethod] : paymentMethod;
            }
            else
            {
                return paymentMethod;
            }
        }
        #endregion

    }
}
