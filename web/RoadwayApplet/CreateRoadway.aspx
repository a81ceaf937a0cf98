<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateRoadwayPage" %>
<w:GroupBox runat="server" ID="GroupBox1">
  <w:EditBox runat="server" ID="RWID" Caption="Roadway ID" Bind="Roadway.ID" />
  <w:DropDownBox runat="server" ID="RWType" Caption="Roadway type" Bind="Roadway.RoadwayDefinition.RoadwayTypeKey" ListBind="RoadwayTypes" ListText="RoadwayType" ListValue="RoadwayTypeKey" />
  <w:EditBox runat="server" ID="EBAssetDescription" Caption="Description" Bind="Roadway.UnitDesc" />
  <w:DropDownBox runat="server" ID="ddbDirFrom" Caption="From direction" Bind="Roadway.FromDirection.DirectionKey" ListBind="Directions" ListText="Code" ListValue="DirectionKey">
    <w:DropDownItem runat="server" Text="" Value="0" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbDirTo" Caption="To direction" Bind="Roadway.ToDirection.DirectionKey" ListBind="Directions" ListText="Code" ListValue="DirectionKey">
    <w:DropDownItem runat="server" Text="" Value="0" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="ebRoadwayStart" Caption="Start distance" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbUOMStart" Caption="Unit" ChangeRule="StartDistUnitConverter" />
  <w:EditBox runat="server" ID="LineageLow" Caption="Length" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbUOM" Caption="Unit" ChangeRule="ConvertUnit" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnFinish" Text="Save" ServerRule="OnFinishCreateRoadway" />
  <w:Button runat="server" ID="btnClose" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
