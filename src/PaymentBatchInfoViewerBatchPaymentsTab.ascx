<%@ Control Language="C#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:NavigationBar ID="nbPayments" runat="server">
	<wx:Button ID="btnPaymentInfoViewer" runat="server" Text="Payment Information" Event="OnPaymentInfoViewerClick" />
	<wx:Button ID="btnAccountInfoViewer" runat="server" Text="Account Information" Event="OnAccountInfoviewerClick" />
</wx:NavigationBar>
<wx:Grid ID="gdPayment" runat="server" DeleteEvent="OnClickDeletePayment">
	<wx:GridColumn ID="gcTraceNumber" runat="server" HeaderText="Trace #" DataField="TraceNumber" />
	<wx:GridColumn ID="gcAccountNumber" runat="server" HeaderText="Account" DataField="AccountNumber" />
	<wx:GridColumn ID="gcMismatchNumber" runat="server" HeaderText="Received For" DataField="MismatchNumber" />
	<wx:GridColumn ID="gcReceivedDate" runat="server" HeaderText="Received" DataField="ReceivedDate" />
	<wx:GridColumn ID="gcAmount" runat="server" HeaderText="Amount" DataField="Amount" />
	<wx:GridColumn ID="gcPaymentMethod" runat="server" HeaderText="Method" DataField="PaymentMethod" />
	<wx:GridColumn ID="gcStatus" runat="server" HeaderText="Status" DataField="Status" />
	<wx:GridColumn ID="gdPaymentKey" runat="server" DataMember="Payment.PaymentKey" HideAlways="true" />
	<wx:GridColumn ID="grdAcctKey" runat="server" DataMember="Payment.Account.AccountKey" HideAlways="true" />
</wx:Grid>
