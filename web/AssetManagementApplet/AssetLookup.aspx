<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's asset lookup page, around an asset type's lookup. --%>
<w:NavigationBar runat="server" ID="LookupNavBar">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
  <w:Button runat="server" ID="btnSelectAsset" Text="Select" ServerRule="SelectAssetRule" />
  <w:Button runat="server" ID="btnCloseLookup" Text="Close" ServerRule="DefaultCloseRule" />
</w:NavigationBar>
<w:UserControlContainer runat="server" ID="SearchContainer" />
