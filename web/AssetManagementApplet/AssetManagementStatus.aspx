<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's asset status page: the message and asset ID after a save. --%>
<w:Label runat="server" ID="lbMessage" />
<w:Label runat="server" ID="lbAssetID" />
<w:NavigationBar runat="server" ID="StatusNavBar">
  <w:Button runat="server" ID="btnViewer" Text="View" ServerRule="OpenViewerRule" />
  <w:Button runat="server" ID="btnCloseStatus" Text="Close" ServerRule="DefaultCloseRule" />
</w:NavigationBar>
