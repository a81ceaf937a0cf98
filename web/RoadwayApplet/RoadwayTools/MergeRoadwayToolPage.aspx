<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.MergeRoadwayToolPage" %>
<w:GroupBox runat="server" ID="GroupBox1">
  <w:EditBox runat="server" ID="ebMergeRW" Caption="Merge roadway" PopupRule="RoadwayPopup" />
  <w:EditBox runat="server" ID="ebWithRW" Caption="With roadway" PopupRule="RoadwayPopup" />
  <w:EditBox runat="server" ID="ebNewRW" Caption="Merged roadway ID" />
  <w:CheckBox runat="server" ID="cbRoadwayHistory" Text="Keep history" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Merge" ServerRule="RuleMergeRoadway" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="OnCancelRule" />
</w:NavigationBar>
