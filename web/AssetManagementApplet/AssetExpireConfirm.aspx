<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's page that confirms expiring an asset, with its open inspections and work orders. --%>
<w:EditBox runat="server" ID="ebExpiredBy" Caption="Expired by" />
<w:EditBox runat="server" ID="ebExpiredDate" Caption="Expire date" />
<w:Label runat="server" ID="lbInsp" />
<w:Label runat="server" ID="lbWO" />
<w:NavigationBar runat="server" ID="ExpireNavBar">
  <w:Button runat="server" ID="btnExpire" Text="Expire" ServerRule="ExpireConfirmRule" />
  <w:Button runat="server" ID="btnCancelExpire" Text="Cancel" ServerRule="ExpireCancelRule" />
</w:NavigationBar>
