<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.ElementTypePopup" %>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnSelect" Text="Select" ServerRule="SelectElementTypeFromPopup" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
<table><tr>
  <td style="vertical-align:top;width:320px"><w:Tree runat="server" ID="Tree1" RootText="Roadway Types" /></td>
  <td style="vertical-align:top"><w:UserControlContainer runat="server" ID="UserControlContainer1" /></td>
</tr></table>
