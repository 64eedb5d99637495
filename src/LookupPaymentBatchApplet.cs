/*
 * Drives the payment batch lookup screen: it loads LookupPaymentBatch.ascx, fills its filter
 * drop-downs from the Billing configuration, turns the chosen filter values into database
 * operatives for the base search, and opens child applets from the results grid or from a batch
 * number popup. InitView sets up the view only for users with the required access. InitialLoad,
 * once the base load succeeds, fills the drop-downs and adjusts the navigation bar. ClearForm
 * resets every combo to None, a value PerformSearch reads back. Each method reports through a
 * Result that its steps add into.
 */
namespace Welririx.Billing
{
	using System;
	using Welririx.Search;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.ConfigurationNew.Derived.Billing;
	using Welririx.Core.Configuration;
	using Welririx.Core.Logging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls.CmdShowMessageBox;

	/// <summary>
	///		Summary description for PaymentBatch.
	///		This contains state and behavior that is invoked by a page for
	///		LOB interaction.
	/// </summary>
	public class LookupPaymentBatchApplet : SearchApplet
	{
		//structures, module fields
		#region Structures/Module Level Fields
		private const string m_PRODUCTFAMILY = "Billing";
		private const string m_PAYMENT = "Payment";
		/// <summary>
		/// Moniker of the child applet that OnPaymentBatchInfoViewerClick opens with the key of the
		/// selected grid row.
		/// </summary>
		private const string m_PAYMENTBATCHInfoViewerMoniker = "Welririx.Billing.PaymentBatchInfoViewerApplet";

		#endregion

		#region Applet overrides
		protected override string PageUrl
		{    
			get
			{
                // Built from the base PagePath; InitView hands this location to the base view
                // setup.
                string sPageUrl = PagePath + "/LookupPaymentBatch.ascx";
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

		#region Overrides - InitView();
		public override Result InitView()
		{
			Result res = Result.Success;
			// The base view is only initialised when the user holds this access right; otherwise
			// the method returns Success without setting up any view.
			if ( CurrentUser.HasAccess(8479) )
				res += base.InitView(false, PageUrl);
			return(res);
		}
		#endregion

		#region Overrides - InitialLoad();

		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			// Everything after this is skipped when the base load fails, so the drop-downs stay
			// empty and no focus command is queued.
			res += base.InitialLoad();
			//added this for store who do not have cashiering
			if (res.IsSuccess)
			{
				// The results of both setup steps are added in, but a failure does not stop the
				// licence check or the focus command that follow.
				res += FillDropDownBoxes();
				res += SetNavigationBarButtons();
				// Without the Cashiering licence, the drawer batch group filter and its grid
				// column are hidden. The edit box is found by its decorated name and the column by
				// its plain ID, and a missing control is simply passed over.
				if (!CurrentUser.HasLicense("Cashiering") ) 
				{   
					EditBox editBox = (EditBox)FindControl(GetDecoratedName("SearchEdit_ebDrawerBatchGroup"));
					if (editBox != null)
					{
						editBox.Visible = false;
					}
				
					GridColumn columnDrawerBatchGroup = (GridColumn)FindControl("gcDrawerBatchGroup");
					if (columnDrawerBatchGroup != null)
					{
						columnDrawerBatchGroup.HideAlways = true;
					}
				}
				// Queues a client command so the cursor starts in the batch number filter.
				res += this.Page.AddCommand(new CmdSetFocus(GetDecoratedName("ebBatchNo")));
			}
			return (res);
		}

		protected override Result SetDefaultValues()
		{

			Result res = Result.Success;
			res += base.SetDefaultValues();
			return (res);
		}
		#endregion

		#region Overrides - PerformSearch();
		/// <summary>
		/// Collects one operative for each filter that has a value and passes the whole collection
		/// to the base search. A drop-down left empty or at None adds nothing, except batch status,
		/// where None has its own meaning.
		/// </summary>
		public override Result PerformSearch()
		{
			Result res = Result.Success;
			//must always include these since they are required fields...
			DBOperativeCollection operativeCollection = new DBOperativeCollection();
			// Added unconditionally, so the batch whose key is 1 is excluded from every search.
			operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchKey", ComparisonOperator.NotEqualTo, 1));
			
			//batch status - closed, open or none
			string textBatchStatus = Converter.CastToString(this.GetControlValueContaining("ddBatchStatus"));
			// Status values C, O and V each become a single BatchStatus match; a value other than
			// these and None adds no status filter.
			if (textBatchStatus.Equals("C")) //closed
			{
				operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchStatus", ComparisonOperator.Like, "C"));
			}
			else if (textBatchStatus.Equals("O")) //open
			{
				operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchStatus", ComparisonOperator.Like, "O"));
			}
			
			//added to handle Conditional Group (AND/) Group
			 
			else if (textBatchStatus.Equals("None"))
			{
				//create the collection of operatives
				DBOperativeCollection sub_operativeCollection = new DBOperativeCollection();
				//create a collection of operative
				DBOperativeCollection sub_operativeCollection2 = new DBOperativeCollection();
				// None is not "no filter" here. These two operatives form a group for closed
				// batches with post status N, and that group is then joined with the BatchStatus =
				// O operative in an outer group. Because ClearForm sets this combo to None, a
				// cleared form searches this way.
				sub_operativeCollection2.Add(new IDOperativeByCommonID (m_PRODUCTFAMILY, "PaymentBatch.BatchStatus", ComparisonOperator.EqualTo, "C"));
				sub_operativeCollection2.Add(new IDOperativeByCommonID (m_PRODUCTFAMILY, "PaymentBatch.PostStatus", ComparisonOperator.EqualTo, "N"));

				//conditinally nest sub_operativeCollection2 with an AND
				IDOpNestCollection sub_nested_DBOperativeCollection =  new IDOpNestCollection(sub_operativeCollection2, Concatinator.And, Concatinator.And );
				//add nested_DBOpcollection to operative collection
				sub_operativeCollection.Add(sub_nested_DBOperativeCollection);

				//next add a "or" to the next and clause
				sub_operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchStatus", ComparisonOperator.EqualTo, "O"));
				//conditinally nest sub_operativeCollection with an OR
				IDOpNestCollection nested_DBOperativeCollection =  new IDOpNestCollection(sub_operativeCollection, Concatinator.Or, Concatinator.And );

				//add nested_DBOpcollection to operative collection
				operativeCollection.Add(nested_DBOperativeCollection);
			}
			else if (textBatchStatus.Equals("V")) //"Void"
			{
				operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchStatus", ComparisonOperator.Like, "V"));
			}

			//post - posted, post, reverse, none
			string textPost = Converter.CastToString(this.GetControlValueContaining("ddPosted"));
			// Empty or None skips the filter; any other selection is compared for equality with
			// PostStatus exactly as the drop-down stores it.
			if (!textPost.Equals("") && !textPost.Equals("None"))
					operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.PostStatus", ComparisonOperator.EqualTo, textPost));
			

			//auto Post - yes/no
			string textAutoPost = Converter.CastToString(this.GetControlValueContaining("ddAutoPost"));
			// The auto-post, dynamic portal, back office and ready-to-post filters below follow
			// the same empty-or-None rule, each matching its column against the stored drop-down
			// value.
			if (!textAutoPost.Equals("") && !textAutoPost.Equals("None"))
					operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.IsAutoPost", ComparisonOperator.EqualTo, textAutoPost));

			//dynamic portal - yes/no
			string textDynamicPortal = Converter.CastToString(this.GetControlValueContaining("ddDynamicPortal"));
			if (!textDynamicPortal.Equals("") && !textDynamicPortal.Equals("None"))
					operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.IsForDynamicPortal", ComparisonOperator.EqualTo, textDynamicPortal));

			//back office - yes/no
			string textBackOffice = Converter.CastToString(this.GetControlValueContaining("ddBackOffice"));
			if (!textBackOffice.Equals("") && !textBackOffice.Equals("None"))
					operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.IsBackOfficeBatch", ComparisonOperator.EqualTo, textBackOffice));

			//ready to post - yes/no
			string textReadyToPost = Converter.CastToString(this.GetControlValueContaining("ddReadyToPost"));
			if (!textReadyToPost.Equals("") && !textReadyToPost.Equals("None"))
					operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.IsReadyToPost", ComparisonOperator.EqualTo, textReadyToPost));

			// batch amount
			string textBatchAmount = Converter.CastToString(this.GetControlValueContaining("ebBatchAmount"));
			// A zero amount typed as 0, 0.00 or 0.0000 means no amount filter. Any other text, for
			// example 12.50, is matched exactly against BatchAmount, so 0.000 would still add a
			// filter for a zero amount.
			if ((!textBatchAmount.Equals("0.00")) && (!textBatchAmount.Equals("0.0000")) && (!textBatchAmount.Equals("0")))
				operativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "PaymentBatch.BatchAmount", ComparisonOperator.EqualTo, textBatchAmount));

			// add the where operations to the query
			res += base.PerformSearchAddingWhereOps(operativeCollection);

			return (res);
		}
		#endregion

		#region Overrides - ClearForm()
		/// <summary>
		/// The six combos are set to None only after the base clear succeeds. PerformSearch treats
		/// None as no filter for the yes/no and post boxes, but as the open-or-closed group for
		/// batch status. The SearchCombo_ prefix matches the IDs that the fill helpers look up.
		/// </summary>
		public override Result ClearForm()
		{
			Result res = Result.Success;
			res += base.ClearForm();
			if (res.IsSuccess)
			{
				res += this.SetControlValueContaining("SearchCombo_ddAutoPost", "None");
				res += this.SetControlValueContaining("SearchCombo_ddReadyToPost", "None");
				res += this.SetControlValueContaining("SearchCombo_ddPosted", "None");
				res += this.SetControlValueContaining("SearchCombo_ddBatchStatus", "None");
				res += this.SetControlValueContaining("SearchCombo_ddDynamicPortal", "None");
				res += this.SetControlValueContaining("SearchCombo_ddBackOffice", "None");
			}
			return (res);
		}
		#endregion

		#region Event Callback Methods
		public Result OnPaymentBatchInfoViewerClick()
		{
			Result res = Result.Success;
			//show a payment batch information viewer for the batch the user chose.
			GridState paymentBatchGridState = (GridState)this.GetControlValueContaining("grdPaymentBatch");
			// A missing grid state is reported as a severe result.
			if (paymentBatchGridState != null)
			{
				// Only the first selected row is used to choose which batch to show; with no row
				// selected nothing opens.
				if (paymentBatchGridState.SelectedRows.Count > 0)
				{
					GridState.GridRow criteria = paymentBatchGridState.SelectedRows[0];
					// The key is read from the row's PaymentBatch.BatchKey cell and passed as a
					// string, with null given in place of a return callback.
					string paymentBatchKey =Converter.CastToString(criteria.Cells["PaymentBatch.BatchKey"].Value);
					res += base.CallChildApplet(m_PAYMENTBATCHInfoViewerMoniker, null, paymentBatchKey);
				}
			}

			else
			{
				res += new Result(this, ResultCodesApplet.NULLControlReference,
					ResultSeverity.Severe, "Grid state could not be referenced in OnPaymentBatchInfoViewerClick.");
			}
			return (res);
		}
		//popup payment batch
		public Result OnPaymentBatchNumberPopup()
		{
			Result res = Result.Success;

			string sPaymentBatchNumber = Converter.CastToString(this.GetControlValue(GetDecoratedName("ebBatchNo")));
			// The current batch number text is passed to the popup, and
			// OnPaymentBatchNumberPopupClosed is registered to receive what the popup returns.
			res += base.CallChildApplet("Welririx.Billing.PaymentBatchPopupApplet", new EventDelegate(this.OnPaymentBatchNumberPopupClosed), sPaymentBatchNumber);

			return (res);

		}
		//return from popup
		public Result OnPaymentBatchNumberPopupClosed(params object[] p_SelectedPaymentBatch)
		{
			Result res = Result.Success;
			// An empty argument list leaves the field unchanged and returns Success.
			if (p_SelectedPaymentBatch.Length > 0)
			{
				IPayment BillingPayment = this.NewComponent<IPayment>();
				if (BillingPayment != null)
				{
					// The first argument is taken as a batch key, and the batch is loaded through
					// a new payment component's PaymentBatch only to read its number.
					BillingPayment.PaymentBatch.BatchKey = Converter.CastToInt(p_SelectedPaymentBatch[0]);
					//update payment batch number
					res += BillingPayment.PaymentBatch.LoadByKey();
					// The batch number field is overwritten only when the load succeeds; a failed
					// load leaves the typed text in place and returns the failure.
					if (res.IsSuccess)
						this.SetControlValue(GetDecoratedName("ebBatchNo"), BillingPayment.PaymentBatch.Number);

				}


				else
				{
					res += new Result(this, 2011,
						ResultSeverity.Severe, "Payment component is null in OnPaymentBatchNumberPopupClosed.");

				}

			}
			return (res);

		}

		#endregion

		#region Local Methods

		/// <summary>
		/// Result codes attached to the severe results this class reports.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NULLControlReference = 0;
			public const long ERRORLoadingDOMObject = 1;
		}
		//helper function to fill both the post and batch status drop down boxes...
		private Result FillYesNoDropDownBoxes(string boxControlID)
		{
			Result res = Result.Success;
			// The control ID is prefixed with SearchCombo_, so callers pass the bare name, such as
			// ddAutoPost.
			DropDownBox postBox = (DropDownBox)FindControl("SearchCombo_" + boxControlID);
			if (postBox != null)
			{
				//A strongly-typed configtype element contains any
				//custom elements scoped to containing config element. 
				BillingConfig config = (BillingConfig)ServerApplication.ConfigContext.GetConfig(m_PRODUCTFAMILY);
				// Options come from the YesNoNone types element of the Billing configuration, and
				// entries without an ID are skipped.
				TypesConfigElement te = config.Config.Items.GetTypesElement("YesNoNone");
				foreach (TypeConfigElement type in te.Types)
				{
					string id = type.ID;
					string value = type.Value;
	
					if (id != null)
					{
						postBox.Items.Add(new DropDownItem(id, value, ""));
					}
				}
			}
			else
			{
				res += new Result(this, ResultCodesApplet.NULLControlReference,
					ResultSeverity.Severe, boxControlID + " drop downbox control could not be found in FillYesNoDropDoxBoxes.");
			}
			return (res);
		}
		/// <summary>
		/// Fills the posted and batch status boxes from configuration, then the four yes/no boxes.
		/// Each later step runs only while the running result is a success. The yes/no steps
		/// replace the result rather than add to it, so one failing fill stops the rest.
		/// </summary>
		private Result FillDropDownBoxes()
		{
			Result res = Result.Success;
			//A strongly-typed configtype element contains any
			//custom elements scoped to containing config element. 
			BillingConfig config = (BillingConfig)ServerApplication.ConfigContext.GetConfig(m_PRODUCTFAMILY);
			TypesConfigElement te;
			//posted drop down
			DropDownBox postBox = (DropDownBox)FindControl("SearchCombo_ddPosted");
			if (postBox != null)
			{
				// Posted options come from the Ispost types element; entries with a null ID are
				// skipped.
				te = config.Config.Items.GetTypesElement("Ispost");

				foreach (TypeConfigElement type in te.Types)
				{
					string id = type.ID;
					string value = type.Value;

					if (id != null)
					{
						postBox.Items.Add(new DropDownItem(id, value, ""));
					}
				}
			}
			else
			{
				res += new Result(this, ResultCodesApplet.NULLControlReference,
					ResultSeverity.Severe, "Posted drop downbox control could not be found in FillDropDoxBoxes.");
			}
			//batch status drop down
			if (res.IsSuccess)
			{
				DropDownBox batchStatusBox = (DropDownBox)FindControl("SearchCombo_ddBatchStatus");
				// Batch status options come from the BatchStatus types element. Here an entry is
				// skipped when its value, not its ID, is null.
				te = config.Config.Items.GetTypesElement("BatchStatus");

				foreach (TypeConfigElement type in te.Types)
				{
					string id = type.ID;
					string value = type.Value;
	
					if (value != null)
					{
						batchStatusBox.Items.Add(new DropDownItem(id,value, ""));
					}
				}
			}
			else
			{
				res += new Result(this, ResultCodesApplet.NULLControlReference,
					ResultSeverity.Severe, "Batch Status drop downbox control could not be found in FillDropDownBoxes.");
			}
			//auto post drop down
			if (res.IsSuccess)
			{
				res = FillYesNoDropDownBoxes("ddAutoPost");
			}
			//ready to post drop down
			if (res.IsSuccess)
			{
				res = FillYesNoDropDownBoxes("ddReadyToPost");
			}

			if (res.IsSuccess)
			{
				res = FillYesNoDropDownBoxes("ddBackOffice");
			}
			if (res.IsSuccess)
			{
				res = FillYesNoDropDownBoxes("ddDynamicPortal");
			}
			return (res);
		}
		private Result SetNavigationBarButtons()
		{
			Result res = Result.Success;
			NavigationBar searchDefaultNavBar = FindControl("SearchDefaultNavBar") as NavigationBar;
			if(searchDefaultNavBar != null)
			{
				// Hides the select button and makes the search button validate page controls
				// before searching; other buttons are left as they are.
				foreach(Button aButton in searchDefaultNavBar.Controls)
				{
					if(aButton.ID.ToString().Equals("SearchSelectButton"))
					{
						aButton.Visible = false;
					}
					else if(aButton.ID.ToString().Equals("SearchSearchButton"))
					{
						aButton.ValidatesPageControls = true;
					}
				}
			}
			else
			{
				// A missing navigation bar is reported as a severe result.
				res += new Result(this, ResultCodesApplet.NULLControlReference,
					ResultSeverity.Severe, "Navigation Bar control [SearchDefaultNavBar] could not be referenced in SetNavigationBarButtons.");
			}
			return (res);
		}
		#endregion
		}

	}
