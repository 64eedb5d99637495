<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:GroupArea ID="gaSearch" runat="server" Title="Find Payment Batch">
		<wx:EditBox ID="ebBatchNumber" runat="server" Title="Batch Number" />
		<wx:EditBox ID="ebDescription" runat="server" Title="Description" />
		<wx:Button ID="btnSearch" runat="server" Text="Search" Event="SearchPaymentBatchCollection" />
		<wx:Button ID="btnClear" runat="server" Text="Clear" Event="OnClearForm" />
	</wx:GroupArea>
	<wx:Grid ID="gdPaymentBatch" runat="server">
		<wx:GridColumn ID="gcPaymentKey" runat="server" HeaderText="Key" />
		<wx:GridColumn ID="gcBatchNumber" runat="server" HeaderText="Number" />
		<wx:GridColumn ID="gcDescription" runat="server" HeaderText="Description" />
		<wx:GridColumn ID="gcBatchFromDate" runat="server" HeaderText="From" />
		<wx:GridColumn ID="gcBatchToDate" runat="server" HeaderText="To" />
		<wx:GridColumn ID="gcSource" runat="server" HeaderText="Source" />
		<wx:GridColumn ID="gcBatchStatus" runat="server" HeaderText="Status" />
		<wx:GridColumn ID="gcBatchCount" runat="server" HeaderText="Count" />
		<wx:GridColumn ID="gcBatchAmount" runat="server" HeaderText="Amount" />
	</wx:Grid>
	<wx:Button ID="btnSelect" runat="server" Text="Select" Event="OnSelectedPaymentBatch" />
</form>
</body>
</html>
