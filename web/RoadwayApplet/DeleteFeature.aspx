<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.DeleteFeaturePage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:Label runat="server" ID="ConfirmLabel" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Delete" ServerRule="ConfirmDeleteFeature" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="CancelDeleteFeature" />
</w:NavigationBar>
