<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<w:Label runat="server" ID="lbBusinessObject" Caption="Detail pages of" />
<w:NavigationBar runat="server" ID="DetailPopNavBar">
  <w:Button runat="server" ID="btnChoosePage" Text="Choose a page" ServerRule="ChoosePageRule" />
  <w:Button runat="server" ID="btnCancelDetailPop" Text="Cancel" ServerRule="CancelDetailPopRule" />
</w:NavigationBar>
