/*
 * Declares the server controls of the payment batch creation page so ASP.NET can bind each
 * protected field to the markup control whose ID matches; the page holds no logic of its own.
 * Saving, validation and the follow-up prompt are driven from CreatePaymentBatchApplet, which
 * loads this page through its PageUrl and addresses controls such as ebBatchNumber by decorated
 * name. OnInit registers the empty Page_Load handler before handing control to the base page.
 */
namespace Welririx.Billing
{

	using System;
	using System.Web;
	using System.Web.UI;

	using Welririx.BillingCommon;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
	using Welririx.Core.Logging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Controls.CmdShowMessageBox;
	using Welririx.UI.Web.Events;

	/// <summary> 
	///		Summary description for CreatePaymentBatch.
	/// </summary>
    public class CreatePaymentBatch : Welririx.UI.Web.Controls.Page
	{	
		#region State Fields

		/// <summary>
		/// The applet clears this field and moves focus to it, through its decorated name, when the
		/// user asks to create another batch.
		/// </summary>
		protected EditBox ebBatchNumber;
		protected EditBox ebDescription;
		protected EditBox ebFromBatchDate;
		protected EditBox ebSource;
		protected EditBox ebBatchCount;
		protected EditBox ebBatchAmount;
		protected EditBox ebToBatchDate;
		protected CheckBox cbDynamicPortal;
		protected CheckBox cbWaiveNewUnpaidPenalities;
		protected CheckBox cbAutoPostPostPaymentUponReceipt;
		protected CheckBox cbBackOfficeBatch;
		protected GroupArea gpBatchInformation;
		protected GroupArea gpComments;
		protected NavigationBar nbCreatePaymentBatch;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected Button button5;
		protected DropDownBox ddBatchStatus;
		protected DropDownItem dropDownItem1;
		protected DropDownItem dropDownItem2;
		protected TextTemplate ttCommentsLink;
		protected Label lblInfo;

		#endregion 
		#region Event Handler Methods
		#region Control Event Handler Methods

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion
		#endregion
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before the base page
			// continues its initialisation.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
