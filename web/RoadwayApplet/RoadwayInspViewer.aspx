<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayInspViewer" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Inspections and condition indexes">
  <w:UserControlContainer runat="server" ID="RoadwayInspContainer" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnSettings" Text="Settings" ServerRule="ShowPrefsRule" />
  <w:Button runat="server" ID="btnRefresh" Text="Refresh" ServerRule="RefreshViewer" />
  <w:Button runat="server" ID="btnClose" Text="Close" ServerRule="DefaultCloseRule" />
</w:NavigationBar>
