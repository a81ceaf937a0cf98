<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.OpenItemsPopupPage" %>
<w:GroupBox runat="server" ID="OpenItems" />
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Continue" ServerRule="RuleClose" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="OnCancelRule" />
</w:NavigationBar>
