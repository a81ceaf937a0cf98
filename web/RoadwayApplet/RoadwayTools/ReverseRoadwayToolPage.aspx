<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.ReverseRoadwayToolPage" %>
<w:GroupBox runat="server" ID="GroupBox1">
  <w:EditBox runat="server" ID="ebRoadway" Caption="Roadway ID" PopupRule="RoadwayPopup" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Reverse" ServerRule="RuleReverseRoadway" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="OnCancelRule" />
</w:NavigationBar>
