<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's page that links a detail page to an inspection type. --%>
<w:GroupBox runat="server" ID="gbDetailLink">
  <w:Label runat="server" ID="lbInspType" Caption="Inspection type" Bind="DetailLink.InspectionType.InspectionType" />
  <w:EditBox runat="server" ID="ebDetailPage" Caption="Detail page" Bind="ServiceInspDetail.DetailPage" ReadOnly="true" PopupRule="ChooseDetailRule" />
  <w:Label runat="server" ID="lbDetailDesc" Caption="Description" Bind="ServiceInspDetail.Description" />
  <w:Label runat="server" ID="lbDetailOf" Caption="Of" Bind="ServiceInspDetail.BusinessObject" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="DetailLinkNavBar">
  <w:Button runat="server" ID="btnSaveDetailLink" Text="Save" ServerRule="SaveDetailLinkRule" />
  <w:Button runat="server" ID="btnCancelDetailLink" Text="Cancel" ServerRule="CancelDetailLinkRule" />
</w:NavigationBar>
