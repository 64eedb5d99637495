<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PostPaymentBatches" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:Grid ID="grdReadyToPost" runat="server" LinkEvent="OnPaymentBatchInfoViewerClick">
	<wx:GridColumn ID="gcBatchKeyReadyToPost" runat="server" HeaderText="Key" />
	<wx:GridColumn ID="gcBatchNoReadyToPost" runat="server" HeaderText="Number" />
	<wx:GridColumn ID="gcDescriptionReadyToPost" runat="server" HeaderText="Description" />
	<wx:GridColumn ID="gcStatusReadyToPost" runat="server" HeaderText="Status" />
	<wx:GridColumn ID="gcBatchCountReadyToPost" runat="server" HeaderText="Count" />
	<wx:GridColumn ID="gcBatchAmtReadyToPost" runat="server" HeaderText="Amount" />
	<wx:GridColumn ID="gcPaymentCountReadyToPost" runat="server" HeaderText="Payments" />
	<wx:GridColumn ID="gcPaymentAmtReadyToPost" runat="server" HeaderText="Payments Amount" />
	<wx:GridColumn ID="gcBatchDateReadyToPost" runat="server" HeaderText="Batch Date" />
	<wx:GridColumn ID="gcSourceReadyToPost" runat="server" HeaderText="Source" />
	<wx:GridColumn ID="gcLastPostedbyReadyToPost" runat="server" HeaderText="Last Posted By" />
	<wx:GridColumn ID="gcLastPostedOnReadyToPost" runat="server" HeaderText="Last Posted On" />
</wx:Grid>
<wx:Grid ID="grdPostingByCurrentUser" runat="server" LinkEvent="OnPaymentBatchInfoViewerClick">
	<wx:GridColumn ID="gcBatchKeyPostingByCurrentUser" runat="server" HeaderText="Key" />
	<wx:GridColumn ID="gcBatchNoPostingByCurrentUser" runat="server" HeaderText="Number" />
	<wx:GridColumn ID="gcDescriptionPostingByCurrentUser" runat="server" HeaderText="Description" />
	<wx:GridColumn ID="gcStatusPostingByCurrentUser" runat="server" HeaderText="Status" />
	<wx:GridColumn ID="gcBatchCountPostingByCurrentUser" runat="server" HeaderText="Count" />
	<wx:GridColumn ID="gcBatchAmtPostingByCurrentUser" runat="server" HeaderText="Amount" />
	<wx:GridColumn ID="gcPaymentCountPostingByCurrentUser" runat="server" HeaderText="Payments" />
	<wx:GridColumn ID="gcPaymentAmtPostingByCurrentUser" runat="server" HeaderText="Payments Amount" />
	<wx:GridColumn ID="gcBatchDatePostingByCurrentUser" runat="server" HeaderText="Batch Date" />
	<wx:GridColumn ID="gcSourcePostingByCurrentUser" runat="server" HeaderText="Source" />
	<wx:GridColumn ID="gcLastPostedbyPostingByCurrentUser" runat="server" HeaderText="Last Posted By" />
	<wx:GridColumn ID="gcLastPostedOnPostingByCurrentUser" runat="server" HeaderText="Last Posted On" />
</wx:Grid>
<wx:Grid ID="grdPostingByOthers" runat="server" LinkEvent="OnPaymentBatchInfoViewerClick">
	<wx:GridColumn ID="gcBatchKeyPostingByOthers" runat="server" HeaderText="Key" />
	<wx:GridColumn ID="gcBatchNoPostingByOthers" runat="server" HeaderText="Number" />
	<wx:GridColumn ID="gcDescriptionPostingByOthers" runat="server" HeaderText="Description" />
	<wx:GridColumn ID="gcStatusPostingByOthers" runat="server" HeaderText="Status" />
	<wx:GridColumn ID="gcBatchCountPostingByOthers" runat="server" HeaderText="Count" />
	<wx:GridColumn ID="gcBatchAmtPostingByOthers" runat="server" HeaderText="Amount" />
	<wx:GridColumn ID="gcPaymentCountPostingByOthers" runat="server" HeaderText="Payments" />
	<wx:GridColumn ID="gcPaymentAmtPostingByOthers" runat="server" HeaderText="Payments Amount" />
	<wx:GridColumn ID="gcBatchDatePostingByOthers" runat="server" HeaderText="Batch Date" />
	<wx:GridColumn ID="gcSourcePostingByOthers" runat="server" HeaderText="Source" />
	<wx:GridColumn ID="gcLastPostedbyPostingByOthers" runat="server" HeaderText="Last Posted By" />
	<wx:GridColumn ID="gcLastPostedOnPostingByOthers" runat="server" HeaderText="Last Posted On" />
</wx:Grid>
