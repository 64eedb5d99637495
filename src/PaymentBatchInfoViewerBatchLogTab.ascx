<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PaymentBatchInfoviewerBatchLogTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:GroupArea ID="gaBatchLog" runat="server" Title="Batch Manager Log">
	<wx:Grid ID="grdBatchLog" runat="server">
		<wx:GridColumn ID="gcLogDate" runat="server" HeaderText="Date" DataField="logdttm" />
		<wx:GridColumn ID="gcLogMessage" runat="server" HeaderText="Message" DataField="message" />
	</wx:Grid>
</wx:GroupArea>
