<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's inspection types page: the tree and the node's panel. --%>
<w:NavigationBar runat="server" ID="InspTypeNavBar">
  <w:Button runat="server" ID="btnCloseInspTypes" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
<table><tr>
  <td style="vertical-align:top;width:320px"><w:Tree runat="server" ID="condInspTree" /></td>
  <td style="vertical-align:top"><w:UserControlContainer runat="server" ID="InspectionDetailContainer" /></td>
</tr></table>
