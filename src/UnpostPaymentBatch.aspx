<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.UnpostPaymentBatch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbBatchPayment" runat="server">
		<wx:Button ID="btnUnpost" runat="server" Text="Unpost" Event="OnClickUnpostPaymentBatch" />
	</wx:NavigationBar>
	<wx:GroupArea ID="gaBatchInformation" runat="server" Title="Payment Batch">
		<wx:EditBox ID="ebPaymentBatch" runat="server" Title="Batch Number" Enabled="false" DataMember="PaymentBatch.Number" />
		<wx:EditBox ID="ebPaymentBatchAmount" runat="server" Title="Batch Amount" DataType="Numeric" Enabled="false" DataMember="PaymentBatch.BatchAmount" />
		<wx:EditBox ID="ebPaymentReversalCode" runat="server" Title="Reversal Reason" DataMember="PaymentBatch.ReversalReasonCode.Code" />
		<wx:Button ID="btnReversalReasonLookup" runat="server" Text="Find Reason" Event="OnPaymentReversalReasonPopup" />
		<wx:EditBox ID="ebPaymentReversalDescription" runat="server" Title="Reason" Enabled="false" DataMember="PaymentBatch.ReversalReasonCode.Description" />
		<wx:EditBox ID="ebPaymentsAmount" runat="server" Title="Payments Amount" DataType="Numeric" Enabled="false" />
	</wx:GroupArea>
	<wx:GroupArea ID="gaPaymentInformation" runat="server" Title="Payments">
		<wx:Grid ID="gdPaymentInformation" runat="server" KeyColumn="gcPaymentKey">
			<wx:GridColumn ID="gcAccountKey" runat="server" HeaderText="Account Key" />
			<wx:GridColumn ID="gcPaymentKey" runat="server" HeaderText="Payment Key" />
			<wx:GridColumn ID="gcPaymentAmount" runat="server" HeaderText="Amount" />
			<wx:GridColumn ID="gcPaymentStatus" runat="server" HeaderText="Status" />
		</wx:Grid>
	</wx:GroupArea>
</form>
</body>
</html>
