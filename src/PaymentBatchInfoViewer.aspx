<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PaymentBatchInfoviewerPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:NavigationBar ID="NBInformationViewerSearch" runat="server">
		<wx:Button ID="button1" runat="server" Text="Previous" Event="InfoPrevious" />
		<wx:Button ID="button2" runat="server" Text="Next" Event="InfoNext" />
	</wx:NavigationBar>
	<wx:GroupBox ID="GBInformation" runat="server">
		<wx:GroupArea ID="gaHeader" runat="server">
			<wx:Label ID="lblBatchDesc" runat="server" />
		</wx:GroupArea>
		<wx:TabPane ID="tbBatchPayment" runat="server">
			<wx:TabPage ID="tabBatchDetails" runat="server" Text="Batch Details" Event="OnClickBatchDetails" />
			<wx:TabPage ID="tabPayments" runat="server" Text="Payments" Event="OnClickBatchPayments" />
			<wx:TabPage ID="tabExceptions" runat="server" Text="Exceptions" Event="OnClickExceptionTab" />
			<wx:TabPage ID="tabLog" runat="server" Text="Log" Event="OnClickLogTab" />
		</wx:TabPane>
	</wx:GroupBox>
</form>
</body>
</html>
