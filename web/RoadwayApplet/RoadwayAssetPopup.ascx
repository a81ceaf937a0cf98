<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayAssetPopup" %>
<w:GroupBox runat="server" ID="GBRoadwayPopup" Caption="Roadways">
  <w:EditBox runat="server" ID="SearchEdit_ebRoadwayID" Caption="Roadway ID" SearchField="ID" />
  <w:EditBox runat="server" ID="SearchEdit_ebDescription" Caption="Description" SearchField="UnitDesc" />
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:GroupBox>
<w:Grid runat="server" ID="gdSearch" SearchComponent="Welririx.AssetManagement.Roadway.Roadway" KeyColumn="AssetKey" Selectable="true">
  <w:GridColumn runat="server" ID="gridColumn4" Bind="ID" HeaderText="Roadway ID" />
  <w:GridColumn runat="server" ID="gridColumn5" Bind="UnitDesc" HeaderText="Description" />
  <w:GridColumn runat="server" ID="toFt" Bind="RoadwayLengthInFeet" HeaderText="Length (ft)" />
</w:Grid>
<w:Button runat="server" ID="btnSelect" Text="Select" ServerRule="SearchSelectRule" />
