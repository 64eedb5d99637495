namespace Welririx.Billing
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Business;
	using Welririx.Core.Logging;
	using Welririx.Core.Configuration;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	using Welririx.BillingCommon;

	/// <summary>
	///		Summary description for PaymentBatchInfoviewerPage
	/// </summary>
    public class PaymentBatchInfoviewerPage : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// Buttons, tab pane and header controls of the payment batch info viewer, bound to the
		/// markup by their IDs.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected TabPane tbBatchPayment;
		protected GroupBox GBInformation;
		protected Welririx.UI.Web.Controls.Label lblBatchDesc;
		protected NavigationBar NBInformationViewerSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Runs InitializeComponent first so the header title and Load handler are set before base
		/// initialization.
		/// </summary>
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
			base.HeaderTitle = "Payment Batch InfoViewer"; 

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
