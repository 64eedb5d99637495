<%@ Control Language="C#" AutoEventWireup="false" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:GroupArea ID="gaUserExceptions" runat="server" Title="User Exceptions">
	<wx:Grid ID="grdUserExceptions" runat="server">
		<wx:GridColumn ID="gcUserExceptionDate" runat="server" HeaderText="Date" DataField="exceptiondttm" />
		<wx:GridColumn ID="gcUserExceptionMessage" runat="server" HeaderText="Message" DataField="message" />
	</wx:Grid>
</wx:GroupArea>
<wx:GroupArea ID="gaSystemExceptions" runat="server" Title="System Exceptions">
	<wx:Grid ID="grdSystemExceptions" runat="server">
		<wx:GridColumn ID="exceptiondttm" runat="server" HeaderText="Date" />
		<wx:GridColumn ID="severity" runat="server" HeaderText="Severity" />
		<wx:GridColumn ID="message" runat="server" HeaderText="Message" />
	</wx:Grid>
</wx:GroupArea>
