namespace Welririx.Billing {
	using System;
	using System.Web;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Payment Batch Info Viewer UserControl.
	/// </summary>
	public class PaymentBatchInfoViewerBatchDetails : System.Web.UI.UserControl{
		#region UI Controls
		/// <summary>
		/// Fields map to the control IDs declared in the user control markup; renaming one breaks
		/// that binding.
		/// </summary>
		protected Label uclblReportedamt1;
		protected Label uclblTotAmount1;
		protected Label uclblReportedamt;
		protected Label uclblBackOfficeBatch;
		protected Label label2;
		protected Label label3;
		protected Label label5;
		protected Label label6;
		protected Label label11;
		protected Label label12;
		protected Label label13;
		protected Label label1;
		protected GroupArea gaBatchDetails;
		
		protected SearchGridLayout  sglBatchDetails;
		protected UserControlContainer uccBatchDetails;
		
		#endregion


		

		#region Event Methods
		private void Page_Load(object sender, System.EventArgs e) {
			//Put user code to initialize the page here
		}
		#endregion
		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are wired before base.OnInit so Page_Load is attached when the control loads.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
