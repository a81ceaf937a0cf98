<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateRoadwayType" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebRWtypeCode" Caption="Code" Bind="RoadwayType.RoadwayType" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="RoadwayType.Description" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateRoadwayTypeSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateRoadwayTypeCloseRule" />
</w:NavigationBar>
