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
	///		Summary description for PaymentBatchInfoviewerBatchLogTab.
	/// </summary>
	public class PaymentBatchInfoviewerBatchLogTab : System.Web.UI.UserControl
	{	
		#region State Fields

		/// <summary>
		/// Group area that hosts the batch log on the payment batch info viewer tab; the field name
		/// must match the control ID in the markup so ASP.NET can bind it.
		/// </summary>
		protected GroupArea gaBatchLog;

		#endregion 
		#region Event Handler Methods
		#region Control Event Handler Methods

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is wired before the
		/// control lifecycle raises Load.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

}
