namespace Welririx.Billing
{

	using System;
	using System.Web;
	using System.Web.UI;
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
	///		Summary description for PaymentBatchComment.
	/// </summary>
	public class PaymentBatchComment : System.Web.UI.UserControl
	{	
		#region State Fields

		/// <summary>
		/// Comment controls for a payment batch; field names must match the control IDs in the
		/// markup so ASP.NET can bind them.
		/// </summary>
		protected HTMLComments HTMLComments;
		protected EditBox ebComments;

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
		/// InitializeComponent attaches Page_Load before base.OnInit so the handler is in place for
		/// the Load event.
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
