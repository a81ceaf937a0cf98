<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's search page, around a search's view. --%>
<w:UserControlContainer runat="server" ID="SearchContainer" />
<w:NavigationBar runat="server" ID="SearchNavBar">
  <w:Button runat="server" ID="btnClose" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
