<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayInfoViewer" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Roadway">
  <w:Label runat="server" ID="lbRoadwayID" Caption="ID" Bind="Roadway.ID" />
  <w:Label runat="server" ID="lbRoadwayType" Caption="Type" Bind="Roadway.RoadwayDefinition.RoadwayType" />
  <w:Label runat="server" ID="lbDescription" Caption="Description" Bind="Roadway.UnitDesc" />
  <w:Label runat="server" ID="lbStart" Caption="Start (ft)" Bind="Roadway.StartDistanceFeet" />
  <w:Label runat="server" ID="lbLength" Caption="Length (ft)" Bind="Roadway.RoadwayLengthInFeet" />
  <w:Label runat="server" ID="lbExpired" Caption="Expired" Bind="Roadway.ExpireDateTime" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Preferences" ServerRule="ShowPrefsRule" />
  <w:Button runat="server" ID="ActionBtn" Text="Action" PredefinedType="Action">
    <w:MenuCommand runat="server" ID="menuCommand1" DisplayText="Edit roadway" ServerRule="OnRoadwayEdit" />
    <w:MenuCommand runat="server" ID="menuCommand2" DisplayText="Expire" ServerRule="RoadwayExpireRule" />
    <w:MenuCommand runat="server" ID="menuCommand3" DisplayText="Re-activate" ServerRule="ActivateRWRule" />
    <w:MenuCommand runat="server" ID="mcVersion" DisplayText="New version" ServerRule="OnCreateNewVersion" />
    <w:MenuCommand runat="server" ID="mcCreateInsp" DisplayText="Create inspection" ServerRule="OnCreateServiceInsp" />
  </w:Button>
  <w:Button runat="server" ID="button2" Text="Refresh" ServerRule="RefreshRoadwayViewer" />
  <w:Button runat="server" ID="button3" Text="Close" ServerRule="DefaultCloseRule" />
</w:NavigationBar>
<w:UserControlContainer runat="server" ID="RoadwayViewerContainer" />
