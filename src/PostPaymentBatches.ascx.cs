namespace Welririx.Billing {
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.ServerApplication;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    
	/// <summary>
	///		Summary description for PostPaymentBatches.
	/// </summary>
	public class PostPaymentBatches : System.Web.UI.UserControl {
		/// <summary>
		/// The three grids split batches by who holds them for posting: another user, the current
		/// user, or nobody yet.
		/// </summary>
		protected Grid grdPostingByOthers;
		protected Grid grdPostingByCurrentUser;
		protected Grid grdReadyToPost;
		

		protected GridColumn gcBatchKeyPostingByOthers;
		protected GridColumn gcBatchKeyPostingByCurrentUser;
		protected GridColumn gcBatchKeyReadyToPost;
		

		private void Page_Load(object sender, System.EventArgs e) {
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// base class raises any events.
		/// </summary>
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
