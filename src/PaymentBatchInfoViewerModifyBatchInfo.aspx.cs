namespace Welririx.Billing {
	using System;
	using System.Web;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	
	/// <summary>
	/// The Modify Batch Information page maintains the root PaymentBatch component.
	/// </summary>
	public class PaymentBatchInfoViewerModifyBatchInfo : Page {
		#region UI Controls
		/// <summary>
		/// Control fields are bound by ID to the markup; the applet finds ebSource, ebSrcDesc,
		/// ddBatchStatus and readyToPost by those same names.
		/// </summary>
		protected NavigationBar nbDetail;

		protected CheckBox cbWaive;
		protected CheckBox cbDyanamicPortal;
		protected CheckBox cbBackOffice;

		protected DropDownBox ddBatchStatus;
		protected EditBox ebBatchCount;
		protected EditBox ebBatchAmount;
		protected EditBox ebSrcDesc;
		protected EditBox ebSource;
		protected EditBox ebDescription;
		protected EditBox ebBatchNumber;
		protected EditBox ebformdate;
		protected EditBox ebtodate;

		protected TextTemplate ttCommentsLink;
		
		protected SearchGridLayout  SearchGridLayout1;
		protected GroupArea			gaInformation;
		protected GroupArea			gaComments;
		protected UserControlContainer uccComments; 
		#endregion
		/// <summary>
		/// Page Load event.  
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// 

		#region Event Methods
		private void Page_Load(object sender, System.EventArgs e) {
		}
		#endregion
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the title and Load handler are set
		/// before the page initialises.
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
			HeaderTitle = "Modify Batch Information";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void ebSrcDesc_TextChanged(object sender, EventArgs e) {
		}
	}
}
