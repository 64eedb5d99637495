<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.PaymentBatchComment" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Platform" %>
<wx:HTMLComments ID="HTMLComments" runat="server" />
<wx:EditBox ID="ebComments" runat="server" Title="Comments" DataMember="PaymentBatch.Comments.Text" />
