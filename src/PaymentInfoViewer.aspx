<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:EditBox ID="ebTraceNumber" runat="server" Title="Trace Number" Enabled="false" DataMember="Payment.TraceNumber" />
	<wx:EditBox ID="ebAccountNumber" runat="server" Title="Account Number" Enabled="false" DataMember="Payment.AccountNumber" />
	<wx:EditBox ID="ebReceivedDate" runat="server" Title="Received" DataType="Date" Enabled="false" DataMember="Payment.ReceivedDate" />
	<wx:EditBox ID="ebAmount" runat="server" Title="Amount" DataType="Numeric" Enabled="false" DataMember="Payment.Amount" />
	<wx:EditBox ID="ebMethod" runat="server" Title="Method" Enabled="false" DataMember="Payment.Method" />
	<wx:EditBox ID="ebStatus" runat="server" Title="Status" Enabled="false" DataMember="Payment.Status" />
</form>
</body>
</html>
