<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.CreatePaymentBatch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<html>
<body>
<form id="Form1" runat="server">
	<wx:NavigationBar ID="nbCreatePaymentBatch" runat="server">
		<wx:Button ID="button1" runat="server" Text="Save" Event="DefaultSaveRule" />
		<wx:Button ID="button2" runat="server" Text="Clear" Event="DefaultClearRule" />
		<wx:Button ID="button3" runat="server" Text="Close" Event="CloseView" />
	</wx:NavigationBar>
	<wx:Label ID="lblInfo" runat="server" Text="Create Payment Batch" />
	<wx:GroupArea ID="gpBatchInformation" runat="server" Title="Batch Information">
		<wx:EditBox ID="ebBatchNumber" runat="server" Title="Batch Number" Required="true" DataMember="PaymentBatch.Number" />
		<wx:EditBox ID="ebDescription" runat="server" Title="Description" DataMember="PaymentBatch.Description" />
		<wx:DropDownBox ID="ddBatchStatus" runat="server" DataMember="PaymentBatch.BatchStatus">
			<wx:DropDownItem ID="dropDownItem1" runat="server" Text="Open" Value="Batch_Open" />
			<wx:DropDownItem ID="dropDownItem2" runat="server" Text="Closed" Value="Closed" />
		</wx:DropDownBox>
		<wx:EditBox ID="ebFromBatchDate" runat="server" Title="Open From" DataType="Date" DataMember="PaymentBatch.FromDateTime" />
		<wx:EditBox ID="ebToBatchDate" runat="server" Title="Open To" DataType="Date" DataMember="PaymentBatch.ToDateTime" />
		<wx:EditBox ID="ebSource" runat="server" Title="Source" DataMember="PaymentBatch.Source.Code" />
		<wx:EditBox ID="ebBatchCount" runat="server" Title="Batch Count" DataType="Numeric" DataMember="PaymentBatch.BatchCount" />
		<wx:EditBox ID="ebBatchAmount" runat="server" Title="Batch Amount" DataType="Numeric" DataMember="PaymentBatch.BatchAmount" />
		<wx:CheckBox ID="cbAutoPostPostPaymentUponReceipt" runat="server" Text="Post Payments Upon Receipt" DataMember="PaymentBatch.IsAutoPost" />
		<wx:CheckBox ID="cbBackOfficeBatch" runat="server" Text="Back-Office Batch" DataMember="PaymentBatch.IsBackOfficeBatch" />
		<wx:CheckBox ID="cbDynamicPortal" runat="server" Text="Dynamic Portal Batch" DataMember="PaymentBatch.IsForDynamicPortal" />
		<wx:CheckBox ID="cbWaiveNewUnpaidPenalities" runat="server" Text="Waive New Unpaid Penalties" DataMember="PaymentBatch.IsWaiveNewUnpaidPenalties" />
	</wx:GroupArea>
	<wx:GroupArea ID="gpComments" runat="server" Title="Comments">
		<wx:TextTemplate ID="ttCommentsLink" runat="server" Format="{0}" />
		<wx:UserControlContainer ID="uccComments" runat="server" Src="PaymentBatchComment.ascx" />
	</wx:GroupArea>
</form>
</body>
</html>
