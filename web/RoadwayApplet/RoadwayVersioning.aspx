<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayVersioning" %>
<w:GroupBox runat="server" ID="gbCopy" Caption="Copy to the new version">
  <w:CheckBox runat="server" ID="CopyAssets" />
  <w:CheckBox runat="server" ID="CopyAttributes" />
  <w:CheckBox runat="server" ID="CopyElements" />
  <w:CheckBox runat="server" ID="CopyLanes" />
  <w:CheckBox runat="server" ID="CopyMarkings" />
  <w:CheckBox runat="server" ID="CopyDistMarkers" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnVersion" Text="Create version" ServerRule="VersionSaveRule" />
  <w:Button runat="server" ID="btnCancel" Text="Cancel" ServerRule="VersionCancelRule" />
</w:NavigationBar>
