/*
 * Drives a web page for posting closed, unposted payment batches through three tabs: ready to
 * post, posting by the current user, and posting by others. Each tab has its own grid. Tab
 * handlers hide the other grids, reload rows from the batch collection into a DataTable built for
 * that tab, and restore the user's selection. Posting validates each selected batch and asks for
 * confirmation when some are incomplete. It then saves a scheduled task carrying the valid batch
 * keys and queues it at once when processing method 0 is chosen. Between requests the applet keeps
 * the current tab name, the valid keys awaiting confirmation and a flag for a one-time resume
 * prompt, and the handlers depend on the two components that SetDefaultValues registers in
 * CompList.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.Extensions;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing
{
	public class PostPaymentBatchApplet : VisualApplet
	{
		/// <summary>
		/// Keys under which SetDefaultValues stores the single batch component and the batch
		/// collection in CompList. Every later GetByID uses the same keys, so both sides must
		/// change together.
		/// </summary>
		const string m_PAYMENTBATCH = "PaymentBatch";
		const string m_PAYMENTBATCHES = "PaymentBatchCollection";
		const string m_PAYMENTBATCHMoniker = "Welririx.Billing.PaymentBatch";
		const string m_PAYMENTBATCHESMoniker = "Welririx.Billing.PaymentBatchCollection";
		const string m_PostPaymentBatchesASCX = "PostPaymentBatches.ascx";
		const string m_PAGEURL = "PostPaymentBatch.aspx";
		/// <summary>
		/// Serves three roles: the state key that remembers the selected tab, the name of the
		/// ready-to-post tab, and the suffix of its grid and column ids, so "grd" plus this value
		/// is grdReadyToPost.
		/// </summary>
		const string m_CurrentTab = "ReadyToPost";
		/// <summary>
		/// State key for the valid batch keys kept between the incomplete-batches prompt and its
		/// Yes callback.
		/// </summary>
		const string m_ValidBatches = "ArrayValidBatches";
		const string m_PAYMENTBATCHInfoViewerMoniker = "Welririx.Billing.PaymentBatchInfoViewerApplet";
		/// <summary>
		/// Name of the BillingBatchManager config node read in SavePostPaymentBatchTaskSchedule for
		/// the server key and task name.
		/// </summary>
		const string m_TASKNAME_XMLNode = "PostPaymentBatchTaskName";
		/// <summary>
		/// Moniker written onto the scheduled task. It holds the same text as
		/// m_PAYMENTBATCHMoniker.
		/// </summary>
		const string m_RUNMoniker = "Welririx.Billing.PaymentBatch";
		const int m_ReadyToPostAccessID = 0;
		const int m_PostingAccessID = 0;
		const int m_PostingByOthersAccessID = 0;
		/// <summary>
		/// Raw control ids. The handlers wrap them in GetDecoratedName when reading or setting a
		/// control, while GetDateofBatchPosting matches the raw id through
		/// GetControlValueContaining.
		/// </summary>
		const string _STARTDATETIME_ControlId = "ebPostPaymentBatchesScheduleDate";
		const string _PROCESSMETHOD_ControlID = "rbProcessingMethod";

		private enum PostPaymentBatchSchedule
		{
			RunNow = 0,
			RunLater = 1,
			Timeout = 2
		}

		#region ResultCodes
		/// <summary>
		/// Codes attached to the error Results this applet creates, usually paired with a message
		/// naming the method that failed.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long FAILEDOperation = 0;
			public const long NULLComponent = 1;
			public const long FAILEDLoad = 2;
			public const long NOTFOUNDControl = 3;
			public const long FAILLoadXML = 4;
			public const long EXCEPTIONSystem = 5;
			public const long EXPIREDDateTime = 6;
			public const long NOTFOUNDData = 7;            
		}
		#endregion

		/// <summary>
		/// Built from PagePath, so with PagePath "/Billing" the view page is
		/// "/Billing/PostPaymentBatch.aspx".
		/// </summary>
		protected override string PageUrl
		{
			get{ return PagePath + "/" + m_PAGEURL; }
		}

		#region protected members

		/// <summary>
		/// Runs the base defaults first and, only if they succeed, creates the two batch components
		/// for CurrentUser and registers them in CompList. A component is registered only when the
		/// created object implements the expected interface. Otherwise nothing is added, later
		/// lookups by key return null, and several handlers report that as a NULLComponent error.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result functionReturn = Result.Success;

				functionReturn += base.SetDefaultValues();
				if (functionReturn.IsSuccess)
				{
					//Welririx.Billing.PaymentBatch
					IPaymentBatch objBatch = NewComponent(m_PAYMENTBATCHMoniker, CurrentUser) as IPaymentBatch;
					if (objBatch != null)
					{
						CompList.Add(objBatch, m_PAYMENTBATCH);
					}

					//Welririx.Billing.PaymentBatchCollection
					IPaymentBatchCollection objBatches = NewComponent(m_PAYMENTBATCHESMoniker, CurrentUser) as IPaymentBatchCollection;
					if (objBatches != null)
					{
                        CompList.Add(objBatches, m_PAYMENTBATCHES);
					}
				}

			return functionReturn;
		}

		/// <summary>
		/// Clears the selected tab, the pending valid batches and Flag before the base cleanup. A
		/// later visit therefore starts with no tab chosen, and the interrupted-batches prompt can
		/// appear again.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue(m_CurrentTab);
			ClearStateValue(m_ValidBatches);
			ClearStateValue("Flag");
			base.CleanUpStateSettings();
		}

		public override Result InitView()
		{
			Result functionReturn = Result.Success;

				// Without this access the method returns Success, but neither base.InitView nor
				// SetViewPage runs, so no view page is set.
				if (CurrentUser.HasAccess(17413))
				{
					functionReturn += base.InitView();
					if (functionReturn.IsSuccess)
					{
						functionReturn += SetViewPage(PageUrl);
					}
				}

			return functionReturn;
		}

		/// <summary>
		/// Picks the opening tab from the current user's scheduled batches. If the closed,
		/// unposted, scheduled batches for the current user have any rows, the posting tab page
		/// becomes current. Otherwise Flag is saved, which stops OnClickPostingTab from offering to
		/// resume interrupted batches.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result functionReturn = Result.Success;
			functionReturn += base.InitialLoad();
			DataSet objPostPaymentBatch = new DataSet();

			IPaymentBatchCollection objBatches = CompList.GetByID(m_PAYMENTBATCHES) as IPaymentBatchCollection;
			objBatches.LoadClosedUnPostedScheduledPaymentBatchesForCurrentUser(ref objPostPaymentBatch);
			// Only the row count of Tables[0] is used here; the rows themselves are not shown in
			// any grid.
			if (objPostPaymentBatch.Tables[0].Rows.Count>0)
			{
                TabPane objTabPane = FindControl<TabPane>("tpPostBatches");
				if (objTabPane != null)
				{
					objTabPane.Current = objTabPane.Pages["tPagePosting"];
				}
			}
			else
			{
				SaveStateValue("Flag", "set");
			}
			return functionReturn;
		}

		/// <summary>
		/// Opens the info viewer child applet, passing only the first key, so keys must hold at
		/// least one element.
		/// </summary>
		public Result OnPaymentBatchInfoViewerClick(params object[] keys)
		{
			Result oResult = Result.Success;

			oResult += CallChildApplet(m_PAYMENTBATCHInfoViewerMoniker, null, keys[0]);

			return oResult;
		}

		/// <summary>
		/// Yes callback of the prompt raised in OnClickPostingTab. On an answer of YES in any
		/// letter case, it posts the batch key of every row in the current tab's grid. These keys
		/// do not pass through GetListOfBatchesForPosting as they do in OnClickPostPaymentBatches.
		/// Any other answer, or a missing component, tab state or grid, returns Success with no
		/// change.
		/// </summary>
		public Result OnClosedResumeBatchesProcess(params object[] obj)
		{
			Result functionReturn = Result.Success;

			if ((obj.Length > 0) && (Converter.CastToString(obj[0]).ToUpper().Equals("YES")))
			{
				IPaymentBatch objBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
				if (objBatch != null)
				{
					object tab = GetStateValue(m_CurrentTab);
					if (tab != null)
					{
						string selectedTab = Converter.CastToString(tab);
						// The grid is found by "grd" plus the tab name and the key column by
						// "gcBatchKey" plus the tab name, for example grdPostingByCurrentUser and
						// gcBatchKeyPostingByCurrentUser.
						GridState gsPaymentBatch = (GridState)GetControlValueContaining("grd" + selectedTab);
						if (gsPaymentBatch != null)
						{
							ArrayList arrValidBatches = new ArrayList();
							// Selecting 0 to TotalRecordCount - 1 covers every row, so with 25
							// records rows 0 to 24 are selected, not just the visible selection.
							functionReturn += gsPaymentBatch.SelectRows(0, gsPaymentBatch.TotalRecordCount.Value - 1);
							foreach (GridState.GridRow gr in gsPaymentBatch.SelectedRows)
							{
								arrValidBatches.Add(gr.Cells["gcBatchKey" + selectedTab].Value);
							}
							functionReturn += PostPaymentBatches(arrValidBatches);
						}
					}
				}
			}
			return functionReturn;
		}

		/// <summary>
		/// Reads the processing method radio value as an integer. A value of 0 disables the
		/// schedule date box and any other value enables it. The same test of 0 decides in
		/// SavePostPaymentBatchTaskSchedule whether the task is queued at once.
		/// </summary>
		public Result OnProcessingMethodChange()
		{
			Result functionReturn = Result.Success;
			
				if (int.Parse((GetControlValue(GetDecoratedName(_PROCESSMETHOD_ControlID))).ToString()) == 0)
					functionReturn += SetControlAttribute(GetDecoratedName(_STARTDATETIME_ControlId), "Enabled", "enabled", "False");
				else
					functionReturn += SetControlAttribute(GetDecoratedName(_STARTDATETIME_ControlId), "Enabled", "enabled", "True");
			
			return functionReturn;
		}

		/// <summary>
		/// Switches to the ready-to-post tab. Keys selected in its grid are read first, because
		/// FillTab and the reload replace the grid rows, and after the reload each saved key is
		/// selected again with SelectRowByKey. The tab name is saved to state before the success
		/// checks, so it changes even if FillTab fails.
		/// </summary>
		public Result OnClickReadyToPostTab(params object[] keys)
		{
			Result functionReturn = Result.Success;

				if (CurrentUser.HasAccess(m_ReadyToPostAccessID))
				{
					GridState gsPaymentBatches = (GridState)GetControlValueContaining("grdReadyToPost");
					ArrayList arrSelectedBatchKeys = new ArrayList();
					if (gsPaymentBatches != null)
					{
						// Keys come from cell 0, which holds gcBatchKey because
						// CreateDataTableSchema adds that column first.
						functionReturn += GetSelectedPaymentBatchKeys(gsPaymentBatches, "grdReadyToPost", out arrSelectedBatchKeys);
					}
					// keys[0] is passed to FillTab as a string, and all three tabs load the same
					// PostPaymentBatches.ascx.
					functionReturn += FillTab(base.VContext.SourceID, Converter.CastToString(keys[0]), PagePath + "/" + m_PostPaymentBatchesASCX);
					SaveStateValue(m_CurrentTab, m_CurrentTab);
					if (functionReturn.IsSuccess)
					{
						functionReturn += SetVisibility(m_CurrentTab);
						if (functionReturn.IsSuccess)
						{
							functionReturn += LoadPaymentBatchesForSelectedTab(m_CurrentTab);
							GridState gsPaymentBatches1 = (GridState)GetControlValueContaining("grdReadyToPost");
							if (gsPaymentBatches1 != null)
							{
								for (int i = 0; i <= arrSelectedBatchKeys.Count - 1; i++)
								{
									gsPaymentBatches1.SelectRowByKey(arrSelectedBatchKeys[i], true);
								}
							}
						}
					}
				}
			return functionReturn;
		}

		/// <summary>
		/// Same flow as OnClickReadyToPostTab for the PostingByCurrentUser grid, followed by a
		/// one-time resume prompt.
		/// </summary>
		public Result OnClickPostingTab(params object[] keys)
		{ 
			Result functionReturn = Result.Success;

				if (CurrentUser.HasAccess(m_PostingAccessID))
				{
					GridState gsPaymentBatches = (GridState)GetControlValueContaining("grdPostingByCurrentUser");
					ArrayList arrSelectedBatchKeys = new ArrayList();
					if (gsPaymentBatches != null)
					{
						functionReturn += GetSelectedPaymentBatchKeys(gsPaymentBatches, "grdPostingByCurrentUser", out arrSelectedBatchKeys);
					}
					functionReturn += FillTab(base.VContext.SourceID, Converter.CastToString(keys[0]), PagePath + "/" + m_PostPaymentBatchesASCX);
					SaveStateValue(m_CurrentTab, "PostingByCurrentUser");
					if (functionReturn.IsSuccess)
					{
						functionReturn += SetVisibility("PostingByCurrentUser");
						if (functionReturn.IsSuccess)
						{
							functionReturn += LoadPaymentBatchesForSelectedTab("PostingByCurrentUser");
							GridState gsPaymentBatches1 = (GridState)GetControlValueContaining("grdPostingByCurrentUser");
							if (gsPaymentBatches1 != null)
							{
								for (int i = 0; i <= arrSelectedBatchKeys.Count - 1; i++)
								{
									gsPaymentBatches1.SelectRowByKey(arrSelectedBatchKeys[i], true);
								}
							}
							
							// Flag is null only when InitialLoad found scheduled batches for the
							// current user and no prompt has been shown yet. It is set before the
							// message is loaded, so the prompt appears at most once until
							// CleanUpStateSettings clears it.
							if (GetStateValue("Flag")==null)
							{
								string _IMessage = String.Empty;
								SaveStateValue("Flag", "set");
								functionReturn += ServerApplication.Strings.LoadLocalString(ref _IMessage, this, "InterruptedBatches");
								if (functionReturn.IsSuccess)
								{
									// A Yes answer reaches OnClosedResumeBatchesProcess, which
									// posts every row of this grid.
									functionReturn += OpenMessageBox(
										_IMessage, CmdShowMessageBox.MessageBoxType.YesNo,
										new Welririx.UI.Web.Events.EventDelegate(OnClosedResumeBatchesProcess),
										CmdShowMessageBox.MessageBoxButton.YesNo);
								}
							}
						}
					}
				}
			return functionReturn;
		}

		/// <summary>
		/// Same flow as OnClickReadyToPostTab for the PostingByOthers grid, without the resume
		/// prompt.
		/// </summary>
		public Result OnClickPostingbyOthersTab(params object[] keys)
		{
			Result functionReturn = Result.Success;

				if (CurrentUser.HasAccess(m_PostingByOthersAccessID))
				{
					GridState gsPaymentBatches = (GridState)GetControlValueContaining("grdPostingByOthers");
					ArrayList arrSelectedBatchKeys = new ArrayList();
					if (gsPaymentBatches != null)
					{
						functionReturn += GetSelectedPaymentBatchKeys(gsPaymentBatches, "grdPostingByOthers", out arrSelectedBatchKeys);
					}
					functionReturn += FillTab(base.VContext.SourceID, Converter.CastToString(keys[0]), PagePath + "/" + m_PostPaymentBatchesASCX);
					SaveStateValue(m_CurrentTab, "PostingByOthers");
					if (functionReturn.IsSuccess)
					{
						functionReturn += SetVisibility("PostingByOthers");
						if (functionReturn.IsSuccess)
						{
							functionReturn += LoadPaymentBatchesForSelectedTab("PostingByOthers");
							GridState gsPaymentBatches1 = (GridState)GetControlValueContaining("grdPostingByOthers");
							if (gsPaymentBatches1 != null)
							{
								for (int i = 0; i <= arrSelectedBatchKeys.Count - 1; i++)
								{
									gsPaymentBatches1.SelectRowByKey(arrSelectedBatchKeys[i], true);
								}
							}
						}
					}
				}

			return functionReturn;
		}

		/// <summary>
		/// Returns Success without doing anything.
		/// </summary>
		public Result DummyTabFill(params object[] keys)
		{
			Result functionReturn = Result.Success;

			return functionReturn;
		}

		/// <summary>
		/// Posts the selected rows of the current tab after GetListOfBatchesForPosting validates
		/// each one. If any batch is incomplete, the valid keys go to state and the user is asked
		/// whether to post the rest, with the answer arriving in OnClosedPostPaymentBatchesMessage.
		/// With no incomplete batches, the valid keys are posted at once, selections are cleared
		/// and the grid is reloaded. When no rows are selected, a NOSELECTEDROWS message is shown.
		/// If the batch component is missing, nothing happens.
		/// </summary>
		public Result OnClickPostPaymentBatches()
		{
			Result functionReturn = Result.Success;

				IPaymentBatch objBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
				if (objBatch != null)
				{ 
					object tab = GetStateValue(m_CurrentTab);
					if (tab != null)
					{
						string selectedTab = Converter.CastToString(tab);
						GridState gsPaymentBatch = (GridState)GetControlValueContaining("grd" + selectedTab);
						if (gsPaymentBatch != null)
						{
							if (gsPaymentBatch.SelectedRows.Count > NullDefault.IntDefault)
							{
								ArrayList arrValidBatches = new ArrayList();
								ArrayList arrInValidBatches = new ArrayList();
								functionReturn += GetListOfBatchesForPosting(
														  gsPaymentBatch, 
														  selectedTab, 
														  arrValidBatches, 
														  arrInValidBatches);
								if (functionReturn.IsSuccess)
								{
									// Saved before the prompt opens, because the Yes callback runs
									// on a later request and reads the keys only from state.
									SaveStateValue(m_ValidBatches, arrValidBatches);
									if (arrInValidBatches.Count > NullDefault.IntDefault)
									{
										string message = NullDefault.StringDefault;
										functionReturn += ServerApplication.Strings.LoadLocalString(ref message, this, "CONFIRMTOPOST");
										for (int i = 0; i <= arrInValidBatches.Count - 1; i++)
										{
											message = message + '\n' + arrInValidBatches[i];
										}
										// With loaded text T and invalid batch numbers 101 and
										// 102, the message is a newline, then T, 101, 102 and the
										// closing question, each on its own line.
										message = ("\n" + message + "\nDo you want to continue posting other valid payment batche(s) if any?");
										functionReturn += OpenMessageBox(
												message, CmdShowMessageBox.MessageBoxType.YesNo,
												new Welririx.UI.Web.Events.EventDelegate(OnClosedPostPaymentBatchesMessage),
												CmdShowMessageBox.MessageBoxButton.YesNo);
									}
									else
									{
										if (arrValidBatches.Count > NullDefault.IntDefault)
										{
											functionReturn += PostPaymentBatches(arrValidBatches);
											if (functionReturn.IsSuccess)
											{
												// Selections are cleared before the reload, so
												// posted batches are not left selected in the
												// refreshed grid.
												functionReturn += gsPaymentBatch.ClearSelections();
												if (functionReturn.IsSuccess)
												{
													functionReturn += LoadPaymentBatchesForSelectedTab(selectedTab);
												}
											}
										}
									}

								}
							}
							else
							{
								string message = NullDefault.StringDefault;
								functionReturn += ServerApplication.Strings.LoadLocalString(ref message, this, "NOSELECTEDROWS");
								functionReturn += OpenMessageBox(message
									, CmdShowMessageBox.MessageBoxType.ExclamationOkCancel
									, 500
									, 200
									, true
									, "Post Payment Batch"
									, "");
							}
						}
						else
						{
							functionReturn += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
								"GridState not found  in OnClickPostPaymentBatches().");
						}
					}
					else
					{
						// Reached when no tab name is in state, which is the case before any tab
						// handler has run.
						functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
							"Null PaymentBatch Object  in OnClickPostPaymentBatches().");
					}
				}

			return functionReturn;
		}

		/// <summary>
		/// Yes callback of the incomplete-batches prompt. It posts the valid keys saved by
		/// OnClickPostPaymentBatches, then reloads the current tab whenever the result is still
		/// Success, including when the list is empty. Any other answer leaves state and grid
		/// unchanged.
		/// </summary>
		public Result OnClosedPostPaymentBatchesMessage(params object[] obj)
		{
			Result functionReturn = Result.Success;

				if ((obj.Length > 0) && (Converter.CastToString(obj[0]).ToUpper().Equals("YES")))
				{
					object validBatches=GetStateValue(m_ValidBatches);
					object Tab=GetStateValue(m_CurrentTab);
					string selectedTab=Converter.CastToString(Tab);

					if (validBatches != null)
					{
						ArrayList arrValidBatches = (ArrayList)validBatches; 
						if (arrValidBatches.Count > NullDefault.IntDefault)
						{
							// The collection component is only checked for presence here;
							// PostPaymentBatches itself uses the single PaymentBatch component.
							IPaymentBatchCollection objBatches = CompList.GetByID(m_PAYMENTBATCHES) as IPaymentBatchCollection;
							if (objBatches != null)
							{
								functionReturn += PostPaymentBatches(arrValidBatches);
							}
							else
							{
								functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
									"Null PaymentBatch Object  in OnClosedPostPaymentBatchesMessage().");
							}
						}
					}
					if (functionReturn.IsSuccess)
					{
						functionReturn += LoadPaymentBatchesForSelectedTab(selectedTab);
					}
				}

			return functionReturn;
		}

		/// <summary>
		/// Reloads the grid of the tab saved in state; before any tab is chosen it does nothing.
		/// </summary>
		public Result OnClickRefresh()
		{
			Result functionReturn = Result.Success;

				object tab = GetStateValue(m_CurrentTab);
				if (tab != null)
				{
					functionReturn += LoadPaymentBatchesForSelectedTab(Converter.CastToString(tab));
				}

			return functionReturn;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Adds the twelve grid columns, each id suffixed with the tab name, for example
		/// gcBatchKeyPostingByOthers. The order must match the object array built in
		/// PopulatePaymentBatchesForSelectedTab, because Rows.Add assigns values by position.
		/// gcBatchKey must also stay first for GetSelectedPaymentBatchKeys.
		/// </summary>
		void CreateDataTableSchema(DataTable p_dTable, string p_SelectedTab)
		{
			p_dTable.Columns.Add(new DataColumn("gcBatchKey" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcBatchNo" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcDescription" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcStatus" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcBatchCount" + p_SelectedTab, Type.GetType("System.Int32")));
			p_dTable.Columns.Add(new DataColumn("gcBatchAmt" + p_SelectedTab, Type.GetType("System.Double")));
			p_dTable.Columns.Add(new DataColumn("gcPaymentCount" + p_SelectedTab, Type.GetType("System.Int32")));
			p_dTable.Columns.Add(new DataColumn("gcPaymentAmt" + p_SelectedTab, Type.GetType("System.Double")));
			p_dTable.Columns.Add(new DataColumn("gcBatchDate" + p_SelectedTab, Type.GetType("System.DateTime")));
			p_dTable.Columns.Add(new DataColumn("gcSource" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcLastPostedby" + p_SelectedTab, Type.GetType("System.String")));
			p_dTable.Columns.Add(new DataColumn("gcLastPostedOn" + p_SelectedTab, Type.GetType("System.DateTime")));
		}

		/// <summary>
		/// Checks each selected row in order and fills the two lists: valid batches add their
		/// BatchKey, and batches rejected with IncompleteBatch add their BatchNo so the confirmation
		/// message can name them. The first load failure or other validation failure stops the loop
		/// and is returned, leaving both lists partly filled.
		/// </summary>
		private Result GetListOfBatchesForPosting(
			GridState p_gsBatches, 
			string p_Grid, 
			ArrayList p_ArrayListValidBatches, 
			ArrayList p_ArrayListInValidBatches)
		{
			Result functionReturn = Result.Success;
			foreach (GridState.GridRow gr in p_gsBatches.SelectedRows)
			{
				// Each row gets a newly created component, so loading and validating it leaves the
				// shared PaymentBatch in CompList untouched.
				IPaymentBatch objBatch = ServerApplication.NewComponent<IPaymentBatch>();
				objBatch.BatchKey = Converter.CastToInt(gr.Cells["gcBatchKey" + p_Grid].Value);
				functionReturn = objBatch.Load();
				if (functionReturn.IsSuccess)
				{
					functionReturn = objBatch.ValidatePaymentBatchToPost();
					if (functionReturn.IsSuccess)
					{
						p_ArrayListValidBatches.Add(gr.Cells["gcBatchKey" + p_Grid].Value);
					}
					else
					{
						if (functionReturn.Code == PaymentBatch.ResultCodes.IncompleteBatch)
						{
							p_ArrayListInValidBatches.Add(gr.Cells["gcBatchNo" + p_Grid].Value);
							// Reset so that an incomplete batch counts as handled and the loop
							// moves on to the next row.
							functionReturn = Result.Success;
						}
					}
				}
				if (functionReturn.HasFailed)
				{
					break;
				}
			}
			return functionReturn;
		}


		/// <summary>
		/// Collects the value of cell 0 from each selected row. It always returns Success, and the
		/// list is empty when nothing is selected.
		/// </summary>
		private Result GetSelectedPaymentBatchKeys(GridState p_gsPaymentBatch, string p_Grid, out ArrayList p_arrSelectedBatchKeys)
		{
			Result functionReturn = Result.Success;
			ArrayList arrSelectedBatchKeys = new ArrayList();
			foreach (GridState.GridRow gr in p_gsPaymentBatch.SelectedRows)
			{
				arrSelectedBatchKeys.Add(gr.Cells[0].Value);
			}
			p_arrSelectedBatchKeys = arrSelectedBatchKeys;
			return functionReturn;
		}


		/// <summary>
		/// Chooses the collection query by tab name. PostingByCurrentUser and PostingByOthers load
		/// pending batches for this user or for other users, and any other name, including
		/// ReadyToPost, loads all closed unposted batches. The filled DataSet then goes to
		/// PopulatePaymentBatchesForSelectedTab.
		/// </summary>
		private Result LoadPaymentBatchesForSelectedTab(string p_SelectedTab)
		{
			Result functionReturn = Result.Success;
			IPaymentBatchCollection objBatches = CompList.GetByID(m_PAYMENTBATCHES) as IPaymentBatchCollection;
			if (objBatches != null)
			{
				DataSet postPaymentBatch = new DataSet();
				if (p_SelectedTab.Equals("PostingByCurrentUser"))
				{
					functionReturn += objBatches.LoadClosedUnPostedPendingPaymentBatchesForCurrentUser(ref postPaymentBatch);
				}
				else if (p_SelectedTab.Equals("PostingByOthers"))
				{
					functionReturn += objBatches.LoadClosedUnPostedPendingPaymentBatchesForOtherUsers(ref postPaymentBatch);
				}
				else
				{
					functionReturn += objBatches.LoadClosedUnPostedPaymentBatches(ref postPaymentBatch);
				}
				if (functionReturn.IsSuccess)
				{
					functionReturn += PopulatePaymentBatchesForSelectedTab(postPaymentBatch, p_SelectedTab);
				}
				else
				{
					// Adds a FAILEDOperation error naming the tab on top of the load failure.
					functionReturn += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Method to load unposted Payment batch data for tab " 
						+ p_SelectedTab + " has failed in LoadPaymentBatchesForSelectedTab().");
				}
			}
			else
			{
				functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"Null PaymentBatch Component in LoadPaymentBatchesForSelectedTab().");
			}
			return functionReturn;
		}


		/// <summary>
		/// Builds the tab's DataTable from Tables[0], loading the shared PaymentBatch component by
		/// BatchKey for each row to get its payment count and amount beside the batch's own
		/// figures. A failed load adds an error and stops the loop. Rows built so far are then
		/// discarded, because the grid is filled only while the result is still Success. If the
		/// DataSet is null or has no tables, a table with no columns and no rows is sent to the
		/// grid. Exceptions become FAILEDOperation with the exception message.
		/// </summary>
		private Result PopulatePaymentBatchesForSelectedTab(DataSet p_dsPostPaymentBatches, string p_SelectedTab)
		{
			Result functionReturn=Result.Success;
			DataTable oPaymentBatchesTable=new DataTable();
			IPaymentBatch objBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
			if (objBatch != null)
			{
				if (p_dsPostPaymentBatches != null && p_dsPostPaymentBatches.Tables.Count > NullDefault.IntDefault)
				{
					try
					{

						CreateDataTableSchema(oPaymentBatchesTable, p_SelectedTab);
						int PaymentCount = NullDefault.IntDefault;
						double PaymentAmt = NullDefault.DoubleDefault;
						string PostFlag;

						foreach (DataRow objPostPaymentBatchInfo in p_dsPostPaymentBatches.Tables[0].Rows)
						{
							// Reset for each row, so each batch starts from the defaults rather
							// than from the previous batch's figures.
							PaymentCount = NullDefault.IntDefault;
							PaymentAmt = NullDefault.DoubleDefault;
							objBatch.BatchKey = Converter.CastToInt(objPostPaymentBatchInfo["BatchKey"]);
                            functionReturn += objBatch.LoadByKey();
							if (functionReturn.IsSuccess)
							{
								functionReturn += objBatch.GetPaymentsCountAndAmount(ref PaymentCount, ref PaymentAmt);

								// The flag is upper-cased first, so "s" and "S" both map to
								// Pending. Any value other than Y, S, P or N, including an empty
								// one, becomes Error.
								switch (objPostPaymentBatchInfo["postflag"].ToString().ToUpper())
								{
									case "Y":
										PostFlag = PaymentBatchPostFlag.Finished.ToString();
										break;
									case "S":
										PostFlag = PaymentBatchPostFlag.Pending.ToString();
										break;
									case "P":
										PostFlag = PaymentBatchPostFlag.Posting.ToString();
										break;
									case "N":
										PostFlag = PaymentBatchPostFlag.NotReady.ToString();
										break;
									default:
										PostFlag = PaymentBatchPostFlag.Error.ToString();
										break;
								}

								// Values must follow the column order of CreateDataTableSchema:
								// key, number, description, status, batch count and amount,
								// payment count and amount, batch date, source, then last modified
								// by and on.
								oPaymentBatchesTable.Rows.Add(new object[]
																			{
																				objPostPaymentBatchInfo["BatchKey"],
																				objPostPaymentBatchInfo["BatchNo"],
																				objPostPaymentBatchInfo["batchdesc"],
																				PostFlag,
																				objPostPaymentBatchInfo["Batchct"],
																				objPostPaymentBatchInfo["BatchAmt"],
																				PaymentCount,
																				PaymentAmt,
																				objPostPaymentBatchInfo["BATCTODTTM"],
																				objPostPaymentBatchInfo["src"],
																				objPostPaymentBatchInfo["modBy"],
																				objPostPaymentBatchInfo["moddttm"]
																			});
							}
							else
							{
								functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
									"Unable to load PaymentBatch Object in PopulatePaymentBatchesForSelectedTab().");
								break;
							}
						}
						// AcceptChanges marks the added rows as unchanged before the table is
						// handed to the grid.
						oPaymentBatchesTable.AcceptChanges();
					}
					catch (Exception ex)
					{
						functionReturn += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.Message);
					}
				}

				if (functionReturn.IsSuccess)
				{
					functionReturn += PopulatePaymentBatchesGridForSelectedTab(oPaymentBatchesTable, p_SelectedTab);
				}
			}
			else
			{
				functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"Null PaymentBatch Object  in PopulatePaymentBatchesForSelectedTab().");
			}
			return functionReturn;
		}

		/// <summary>
		/// Fills the grid named "grd" plus the tab name. It uses the Grid control when FindControl
		/// finds it and otherwise the GridState value matched by id, passing false as the second
		/// AddData argument either way. If neither is found, a NOTFOUNDControl error is returned.
		/// </summary>
		private Result PopulatePaymentBatchesGridForSelectedTab(DataTable p_dTable, string p_SelectedTab)
		{
			Result functionReturn = Result.Success;

			if (functionReturn.IsSuccess)
			{
				Grid tGrid = (Grid)FindControl("grd" + p_SelectedTab);
				if (tGrid != null)
				{
					functionReturn += tGrid.AddData(p_dTable, false);
				}
				else
				{
					GridState tGridState = (GridState)GetControlValueContaining("grd" + p_SelectedTab);
					if (tGridState != null)
					{
						functionReturn += tGridState.AddData(p_dTable, false);
					}
					else
					{
						functionReturn += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
							"Unable to find Gridstate in PopulatePaymentBatchesGridForSelectedTab().");
					}
				}
			}
			return functionReturn;
		}

		/// <summary>
		/// Shows only the grid whose name equals the selected tab and hides the other two, so an
		/// unknown tab name hides all three. All three calls run even when a grid is missing, and
		/// each missing grid adds its own error.
		/// </summary>
		private Result SetVisibility(string p_SelectedTab)
		{
			Result functionReturn = Result.Success;
			functionReturn += SetGridVisibility(p_SelectedTab, "PostingByOthers");
			functionReturn += SetGridVisibility(p_SelectedTab, "PostingByCurrentUser");
			functionReturn += SetGridVisibility(p_SelectedTab, m_CurrentTab);
			return functionReturn;
		}

		private Result SetGridVisibility(string p_SelectedTab, string p_Grid)
		{
			Result functionReturn = Result.Success;
			Grid aGrid = (Grid)FindControl("grd" + p_Grid);
			if (aGrid != null)
			{
				if (p_SelectedTab.CompareTo(p_Grid) == 0)
				{
					aGrid.Visible = true;
				}
				else
				{
					aGrid.Visible = false;
				}
			}
			else
			{
				functionReturn += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
					"Unable to find Grid in SetGridVisibility().");
			}
			return functionReturn;
		}

		/// <summary>
		/// Posting means scheduling a task through the shared PaymentBatch component; no batch is
		/// posted directly here.
		/// </summary>
		private Result PostPaymentBatches(ArrayList p_ArrayValidBatches)
		{
			Result functionReturn = Result.Success;
			IPaymentBatch objBatch = CompList.GetByID(m_PAYMENTBATCH) as IPaymentBatch;
			if (objBatch != null)
			{
				functionReturn += SavePostPaymentBatchTaskSchedule(p_ArrayValidBatches, objBatch);
			}
			else
			{
				functionReturn += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"Null PaymentBatch Object  in PostPaymentBatches().");
			}
			return functionReturn;

		}

		/// <summary>
		/// Returns the date from the schedule control, or NullDefault.DateTimeDefault when the
		/// control is not found or holds that default. It always returns Success, and a value
		/// Convert.ToDateTime cannot convert throws instead.
		/// </summary>
		Result GetDateofBatchPosting(out DateTime p_BatchDateTime)
		{
			Result functionReturn=Result.Success;
			object ScheduleDateControlValue = GetControlValueContaining(_STARTDATETIME_ControlId);
			DateTime objBatchDate=NullDefault.DateTimeDefault;

			if (ScheduleDateControlValue != null && Convert.ToDateTime(ScheduleDateControlValue)!=Welririx.Core.Business.NullDefault.DateTimeDefault)
			{
				objBatchDate=Convert.ToDateTime(ScheduleDateControlValue);
			}
			
			p_BatchDateTime=objBatchDate;

			return functionReturn;
		}

		/// <summary>
		/// Schedules the posting task in a fixed order: config is read first, then
		/// SetPostPaymentBatchTimeSchedule calls Clear and sets the start date, and only afterwards
		/// are the server, task name, type and moniker written. If the config cannot be read, an
		/// InvalidConfigFile message is shown and the failure skips saving, queueing and the
		/// success message.
		/// </summary>
		Result SavePostPaymentBatchTaskSchedule(ArrayList p_ArrayValidBatches, IPaymentBatch p_objPaymentBatch)
		{
			Result functionReturn = Result.Success;
			Hashtable objScheduleTaskSettings = new Hashtable();
			functionReturn += p_objPaymentBatch.GetBillingBatchManagerConfigInfo(m_TASKNAME_XMLNode, ref objScheduleTaskSettings);
			if (functionReturn.IsSuccess)
			{
				functionReturn += SetPostPaymentBatchTimeSchedule(p_objPaymentBatch);
			}
			else
			{
				functionReturn += DisplayMessage("InvalidConfigFile", CmdShowMessageBox.MessageBoxType.InformationOk);
			}
			if (functionReturn.IsSuccess)
			{
				// Server, task name and moniker come from the BillingBatchManager config node
				// named by m_TASKNAME_XMLNode. TaskType is fixed at WelririxTask, and the batch keys passed
				// in become the task's payload.
				p_objPaymentBatch.ScheduleId.Server.ServerKey = Converter.CastToInt(objScheduleTaskSettings["ServerKey"]);
				p_objPaymentBatch.ScheduleId.Task.TaskName = Converter.CastToString(objScheduleTaskSettings["TaskName"]);
				p_objPaymentBatch.ScheduleId.Task.TaskType = ((int)BatchTaskCategory.WelririxTask).ToString();
				p_objPaymentBatch.ScheduleId.Task.Moniker = m_RUNMoniker;
				functionReturn += p_objPaymentBatch.SaveTaskSchedule(p_ArrayValidBatches);
			}
			// Only a saved schedule is queued. With processing method 0 (run now) the ScheduleId is
			// queued at once, and with any other value it waits for its StartingDate.
			if (functionReturn.IsSuccess && int.Parse((GetControlValue(GetDecoratedName(_PROCESSMETHOD_ControlID))).ToString()) == 0)
				BatchManagerProxy.EnqueueWelririxBatchTask(p_objPaymentBatch.ScheduleId);
			// Display a message to the user indicating the schedule was saved and when it will start
			if (functionReturn.IsSuccess)
			{
				string SuccessfullyScheduled = NullDefault.StringDefault;
				// The message placeholder receives only the time part of StartingDate, from
				// ToLongTimeString.
				functionReturn += ServerApplication.Strings.LoadLocalString(
				ref SuccessfullyScheduled,
				this,
				"SUCCESSFULLScheduled",
				new string[] { p_objPaymentBatch.ScheduleId.TimeSchedule.StartingDate.ToLongTimeString() });
				functionReturn += OpenMessageBox(SuccessfullyScheduled, CmdShowMessageBox.MessageBoxType.Information);
			}
			return functionReturn;
		}

		/// <summary>
		/// Calls Clear on the component, then takes the start date from the schedule control or,
		/// when none was entered, from GetDateNow. VerifyScheduleDate may replace the date through
		/// its ref argument. StartingDate and ScheduleType NONE are set only when it succeeds. For
		/// example, an empty date box yields GetDateNow's value, which is then checked like any
		/// entered date.
		/// </summary>
		Result SetPostPaymentBatchTimeSchedule(IPaymentBatch p_objPaymentBatch)
		{
			Result functionReturn=Result.Success;

			p_objPaymentBatch.Clear();
			DateTime objBatchDate=NullDefault.DateTimeDefault;
			functionReturn += GetDateofBatchPosting(out objBatchDate);
			if (objBatchDate == Welririx.Core.Business.NullDefault.DateTimeDefault)
			{
				objBatchDate = ServerApplication.GetDateNow();
			}
			functionReturn += objBatchDate.VerifyScheduleDate(ref objBatchDate);
			if (functionReturn.IsSuccess)
			{
				p_objPaymentBatch.ScheduleId.TimeSchedule.StartingDate = objBatchDate;
				p_objPaymentBatch.ScheduleId.TimeSchedule.ScheduleType = TimeScheduleType.NONE;
			}
			return functionReturn;
		}

		/// <summary>
		/// Shows a message box for a string id. When ServerApplication.Strings is null, the id
		/// itself is shown as the text; otherwise LoadLocalString is asked to replace it with the
		/// local text.
		/// </summary>
		Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType)
		{
			Result functionReturn = Result.Success;
			string _IMessage = p_sMsgID;
			if (ServerApplication.Strings != null)
			{
				functionReturn += ServerApplication.Strings.LoadLocalString(ref _IMessage, this, p_sMsgID);
			}

			functionReturn += OpenMessageBox(_IMessage
				, p_msgType
				, 500
				, 200
				, true
				, "Post PaymentBatch Information"
				, "");
			return functionReturn;
		}

		#endregion
	}
}
