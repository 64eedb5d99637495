namespace Welririx.Billing
{

	using System;
	using System.Web;
	using System.Web.UI;
	using Welririx.BillingCommon;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.ConfigurationNew.Derived.Billing;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
	using Welririx.Core.Logging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Controls.CmdShowMessageBox;
	using Welririx.UI.Web.Events;



	/// <summary> 
	///		Summary description for LookupPaymentBatch.
	/// </summary>
    public class LookupPaymentBatch : System.Web.UI.UserControl
	{
		#region State Fields

		protected DropDownBox ddReadyToPost;
		protected DropDownBox ddAutoPost;
		protected DropDownBox ddBackOffice;
		protected DropDownBox ddPosted;
		protected GroupArea gaLookupResults;
		protected SearchRange SearchRangePostDate;
		protected SearchRange SearchRangeBatchFromDate;
		protected EditBox edBatchDate;
		protected GridColumn gdBatchKey;
		protected EditBox ebBatchNo;
		protected EditBox ebSource;
		protected EditBox ebBatchCount;
		protected EditBox ebBatchAmount;
		protected DropDownBox ddBatchStatus;
		protected GroupArea gaPaymentBatch;
		protected Grid grdPaymentBatch;
		protected DropDownBox ddDynamicPortal;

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
