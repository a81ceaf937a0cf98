<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.SplitRoadwayToolPage" %>
<w:GroupBox runat="server" ID="GroupBox1">
  <w:EditBox runat="server" ID="ebSplitRoadway" Caption="Roadway ID" PopupRule="RoadwayPopup" />
  <w:EditBox runat="server" ID="ebSplitAt" Caption="Split at" />
  <w:DropDownBox runat="server" ID="ddbUnitType" Caption="Unit" />
  <w:EditBox runat="server" ID="ebRWPart1" Caption="First part ID" />
  <w:EditBox runat="server" ID="ebRWPart2" Caption="Second part ID" />
  <w:CheckBox runat="server" ID="cbRoadwayHistory" Text="Keep history" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Split" ServerRule="RuleSplitRoadway" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="OnCancelRule" />
</w:NavigationBar>
