<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:NavigationBar ID="nbPostPaymentBatches" runat="server">
		<wx:Button ID="btnPost" runat="server" Text="Post" Event="OnClickPostPaymentBatches" />
		<wx:Button ID="btnRefresh" runat="server" Text="Refresh" Event="OnClickRefresh" />
	</wx:NavigationBar>
	<wx:GroupArea ID="gaProcessing" runat="server" Title="Processing">
		<wx:RadioButtonGroup ID="rbProcessingMethod" runat="server" ChangeEvent="OnProcessingMethodChange">
			<wx:DropDownItem ID="rbRunNow" runat="server" Text="Run now" Value="0" />
			<wx:DropDownItem ID="rbRunLater" runat="server" Text="Run later" Value="1" />
		</wx:RadioButtonGroup>
		<wx:EditBox ID="ebPostPaymentBatchesScheduleDate" runat="server" Title="Schedule Date" DataType="Date" Enabled="false" />
	</wx:GroupArea>
	<wx:TabPane ID="tpPostBatches" runat="server">
		<wx:TabPage ID="tPageReadyToPost" runat="server" Text="Ready to Post" Event="OnClickReadyToPostTab" />
		<wx:TabPage ID="tPagePosting" runat="server" Text="Posting by Me" Event="OnClickPostingTab" />
		<wx:TabPage ID="tPagePostingByOthers" runat="server" Text="Posting by Others" Event="OnClickPostingbyOthersTab" />
	</wx:TabPane>
</form>
</body>
</html>
