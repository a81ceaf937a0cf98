<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's detail pages popup of an inspection type or observation. --%>
<w:Label runat="server" ID="lbBusinessObject" Caption="Detail pages of" />
<w:NavigationBar runat="server" ID="DetailPopNavBar">
  <w:Button runat="server" ID="btnChoosePage" Text="Choose a page" ServerRule="ChoosePageRule" />
  <w:Button runat="server" ID="btnCancelDetailPop" Text="Cancel" ServerRule="CancelDetailPopRule" />
</w:NavigationBar>
