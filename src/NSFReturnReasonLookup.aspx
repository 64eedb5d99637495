<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:Grid ID="gdReasonCodes" runat="server">
		<wx:GridColumn ID="gcReasonCode" runat="server" HeaderText="Code" DataField="code" />
		<wx:GridColumn ID="gcReasonDescription" runat="server" HeaderText="Description" DataField="description" />
	</wx:Grid>
	<wx:Button ID="btnSelect" runat="server" Text="Select" Event="OnSelectReason" />
</form>
</body>
</html>
