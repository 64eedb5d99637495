<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:EditBox ID="ebAccountNumber" runat="server" Title="Account Number" Enabled="false" DataMember="Account.AccountNumber" />
</form>
</body>
</html>
