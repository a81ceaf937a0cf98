<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.AlterRoadwayStartToolPage" %>
<w:GroupBox runat="server" ID="GroupBox1">
  <w:EditBox runat="server" ID="ebRoadway" Caption="Roadway ID" PopupRule="RoadwayPopup" />
  <w:EditBox runat="server" ID="ebStartFrom" Caption="New start distance" />
  <w:DropDownBox runat="server" ID="ddbUnitType" Caption="Unit" />
  <w:CheckBox runat="server" ID="cbRoadwayHistory" Text="Keep history" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Alter start" ServerRule="RuleAlterRoadwayStart" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="OnCancelRule" />
</w:NavigationBar>
