<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PaymentBatchInfoViewerModifyBatchInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:NavigationBar ID="nbDetail" runat="server">
		<wx:Button ID="btnSave" runat="server" Text="Save" Event="OnClickSave" />
	</wx:NavigationBar>
	<wx:GroupArea ID="gaInformation" runat="server" Title="Batch Information">
		<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
			<wx:EditBox ID="ebBatchNumber" runat="server" Title="Batch Number" Required="true" DataMember="PaymentBatch.Number" />
			<wx:EditBox ID="ebDescription" runat="server" Title="Description" DataMember="PaymentBatch.Description" />
			<wx:EditBox ID="ebformdate" runat="server" Title="Open From" DataType="Date" DataMember="PaymentBatch.FromDateTime" />
			<wx:EditBox ID="ebtodate" runat="server" Title="Open To" DataType="Date" DataMember="PaymentBatch.ToDateTime" />
			<wx:EditBox ID="ebSource" runat="server" Title="Source" DataMember="PaymentBatch.Source.Code" ChangeEvent="OnChangePaymentBatchSource" />
			<wx:EditBox ID="ebSrcDesc" runat="server" Title="Source Description" Enabled="false" DataMember="PaymentBatch.Source.Description" />
			<wx:EditBox ID="ebBatchCount" runat="server" Title="Batch Count" DataType="Numeric" DataMember="PaymentBatch.BatchCount" />
			<wx:EditBox ID="ebBatchAmount" runat="server" Title="Batch Amount" DataType="Numeric" DataMember="PaymentBatch.BatchAmount" />
			<wx:DropDownBox ID="ddBatchStatus" runat="server" DataMember="PaymentBatch.BatchStatus" ChangeEvent="onStatusChange" />
			<wx:CheckBox ID="readyToPost" runat="server" Text="Ready to Post" DataMember="PaymentBatch.IsReadyToPost" ChangeEvent="OnSelectReadyToPostChange" />
			<wx:CheckBox ID="cbBackOffice" runat="server" Text="Back-Office Batch" DataMember="PaymentBatch.IsBackOfficeBatch" />
			<wx:CheckBox ID="cbDyanamicPortal" runat="server" Text="Dynamic Portal Batch" DataMember="PaymentBatch.IsForDynamicPortal" />
			<wx:CheckBox ID="cbWaive" runat="server" Text="Waive New Unpaid Penalties" DataMember="PaymentBatch.IsWaiveNewUnpaidPenalties" />
		</wx:SearchGridLayout>
	</wx:GroupArea>
	<wx:GroupArea ID="gaComments" runat="server" Title="Comments">
		<wx:TextTemplate ID="ttCommentsLink" runat="server" Format="{0}" />
		<wx:UserControlContainer ID="uccComments" runat="server" Src="PaymentBatchComment.ascx" />
	</wx:GroupArea>
</form>
</body>
</html>
