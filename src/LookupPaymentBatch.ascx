<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.LookupPaymentBatch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:GroupArea ID="gaPaymentBatch" runat="server" Title="Look Up Payment Batches">
	<wx:EditBox ID="ebBatchNo" runat="server" Title="Batch Number" DataMember="PaymentBatch.Number" />
	<wx:Button ID="btnBatchNumberPopup" runat="server" Text="Find Batch Number" Event="OnPaymentBatchNumberPopup" />
	<wx:DropDownBox ID="ddBatchStatus" runat="server" />
	<wx:DropDownBox ID="ddPosted" runat="server" />
	<wx:DropDownBox ID="ddAutoPost" runat="server" />
	<wx:DropDownBox ID="ddReadyToPost" runat="server" />
	<wx:DropDownBox ID="ddBackOffice" runat="server" />
	<wx:DropDownBox ID="ddDynamicPortal" runat="server" />
	<wx:EditBox ID="ebSource" runat="server" Title="Source" DataMember="PaymentBatch.Source" />
	<wx:EditBox ID="ebBatchCount" runat="server" Title="Batch Count" DataType="Numeric" DataMember="PaymentBatch.BatchCount" />
	<wx:EditBox ID="ebBatchAmount" runat="server" Title="Batch Amount" DataType="Numeric" />
	<wx:EditBox ID="ebDrawerBatchGroup" runat="server" Title="Cash Drawer Group" DataMember="PaymentBatch.DrawerBatchGroup" />
	<wx:SearchRange ID="SearchRangeBatchFromDate" runat="server" Title="Batch Date" DataMember="PaymentBatch.FromDateTime">
		<wx:EditBox ID="edBatchDate" runat="server" Title="Batch Date From" DataType="Date" />
		<wx:EditBox ID="ebBatchDateTo" runat="server" Title="Batch Date To" DataType="Date" />
	</wx:SearchRange>
	<wx:SearchRange ID="SearchRangePostDate" runat="server" Title="Posted Date" DataMember="PaymentBatch.PostedDateTime">
		<wx:EditBox ID="ebPostDateFrom" runat="server" Title="Posted From" DataType="Date" />
		<wx:EditBox ID="ebPostDateTo" runat="server" Title="Posted To" DataType="Date" />
	</wx:SearchRange>
</wx:GroupArea>
<wx:GroupArea ID="gaLookupResults" runat="server" Title="Payment Batches">
	<wx:Button ID="btnInfoViewer" runat="server" Text="Payment Batch Information" Event="OnPaymentBatchInfoViewerClick" />
	<wx:Grid ID="grdPaymentBatch" runat="server">
		<wx:GridColumn ID="gdBatchKey" runat="server" HeaderText="Key" DataMember="PaymentBatch.BatchKey" />
		<wx:GridColumn ID="gcBatchNumber" runat="server" HeaderText="Number" DataMember="PaymentBatch.Number" />
		<wx:GridColumn ID="gcDescription" runat="server" HeaderText="Description" DataMember="PaymentBatch.Description" />
		<wx:GridColumn ID="gcBatchStatus" runat="server" HeaderText="Status" DataMember="PaymentBatch.BatchStatus" />
		<wx:GridColumn ID="gcPostStatus" runat="server" HeaderText="Posted" DataMember="PaymentBatch.PostStatus" />
		<wx:GridColumn ID="gcBatchCount" runat="server" HeaderText="Count" DataMember="PaymentBatch.BatchCount" />
		<wx:GridColumn ID="gcBatchAmount" runat="server" HeaderText="Amount" DataMember="PaymentBatch.BatchAmount" />
		<wx:GridColumn ID="gcFromDate" runat="server" HeaderText="From" DataMember="PaymentBatch.FromDateTime" />
		<wx:GridColumn ID="gcToDate" runat="server" HeaderText="To" DataMember="PaymentBatch.ToDateTime" />
		<wx:GridColumn ID="gcSource" runat="server" HeaderText="Source" DataMember="PaymentBatch.Source" />
		<wx:GridColumn ID="gcDrawerBatchGroup" runat="server" HeaderText="Drawer Group" DataMember="PaymentBatch.DrawerBatchGroup" />
	</wx:Grid>
</wx:GroupArea>
