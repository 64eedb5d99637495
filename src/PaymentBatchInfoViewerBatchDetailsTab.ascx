<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PaymentBatchInfoViewerBatchDetails" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:GroupArea ID="gaBatchDetails" runat="server">
	<wx:SearchGridLayout ID="sglBatchDetails" runat="server">
		<wx:GroupArea ID="gaBatchStatusSection" runat="server" Title="Status" />
		<wx:GroupArea ID="gaBatchDetailSection" runat="server" Title="Details" />
		<wx:GroupArea ID="gaBatchCommentSection" runat="server" Title="Comments" />
		<wx:GroupArea ID="gaBatchExceptionSection" runat="server" Title="Exceptions" />
	</wx:SearchGridLayout>
	<wx:Label ID="label1" runat="server" />
	<wx:Label ID="label2" runat="server" />
	<wx:Label ID="label3" runat="server" />
	<wx:Label ID="label5" runat="server" />
	<wx:Label ID="label6" runat="server" />
	<wx:Label ID="label11" runat="server" />
	<wx:Label ID="label12" runat="server" />
	<wx:Label ID="label13" runat="server" />
	<wx:Label ID="uclblReportedamt" runat="server" />
	<wx:Label ID="uclblReportedamt1" runat="server" />
	<wx:Label ID="uclblTotAmount1" runat="server" />
	<wx:Label ID="uclblBackOfficeBatch" runat="server" />
	<wx:UserControlContainer ID="uccBatchDetails" runat="server" />
</wx:GroupArea>
