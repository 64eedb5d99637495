/*
 * Declares the controls of the page whose values the UnpostPaymentBatchApplet fills: the batch
 * payment total, and a grid with one row per payment in the batch.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.BaseClasses.Client;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// Summary description for UnpostPaymentBatch.
    /// </summary>
    public class UnpostPaymentBatch : Welririx.UI.Web.Controls.Page
    {
        #region Local Member Variables
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected GroupArea gaBatchInformation;
        protected EditBox ebPaymentBatch;
        protected EditBox ebPaymentBatchAmount;
        protected EditBox ebPaymentReversalCode;
        /// <summary>
        /// Shows the summed amount of the batch's payments, which RenderPageControls sets through
        /// GetDecoratedName("ebPaymentsAmount").
        /// </summary>
        protected EditBox ebPaymentsAmount;
        protected GroupArea gaPaymentInformation;
        /// <summary>
        /// BindPaymentDataTable finds this grid by the exact id "gdPaymentInformation"; if the id
        /// differs, no rows are bound and a NULLComponent error is returned.
        /// </summary>
        protected Grid gdPaymentInformation;
        /// <summary>
        /// These four column names equal the DataTable column names built in
        /// CreatePaymentDataTable.
        /// </summary>
        protected GridColumn gcAccountKey;
        protected GridColumn gcPaymentKey;
        protected GridColumn gcPaymentAmount;
        protected GridColumn gcPaymentStatus;
        protected NavigationBar nbBatchPayment;
        #endregion


        /// <summary>
        /// Empty because the values come from the applet's InitialLoad, not from this page.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
