<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayLookupControl" %>
<w:GroupBox runat="server" ID="GBWaterHydrantLookup" Caption="Roadways">
  <w:DropDownBox runat="server" ID="SearchCombo_ddbRoadwayType" Caption="Roadway type" ChangeRule="OnSelectRWType" />
  <w:EditBox runat="server" ID="SearchEdit_ebRWID" Caption="Roadway ID" SearchField="ID" />
  <w:EditBox runat="server" ID="SearchEdit_ebDescription" Caption="Description" SearchField="UnitDesc" />
  <w:DropDownBox runat="server" ID="ddbStatus" Caption="Status">
    <w:DropDownItem runat="server" Text="Active" Value="ACTIVE" />
    <w:DropDownItem runat="server" Text="Expired" Value="EXPIRED" />
    <w:DropDownItem runat="server" Text="All" Value="ALL" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="RWlineageFrom" Caption="From" DataType="Double" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbLineageFromUOM" Caption="in" />
  <w:EditBox runat="server" ID="RWlineageTo" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbLineageToUOM" Caption="in" />
  <w:CheckBox runat="server" ID="SearchCheck_cbSegment" Text="One row per matching stretch" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GBCriteria" Caption="Features">
  <w:DropDownBox runat="server" ID="SearchCombo_ddbCriteria1Type" Caption="Feature" ChangeRule="OnSelectCriteria1Type">
    <w:DropDownItem runat="server" Text="" Value="" />
    <w:DropDownItem runat="server" Text="Asset" Value="Asset" />
    <w:DropDownItem runat="server" Text="Attribute" Value="Attribute" />
    <w:DropDownItem runat="server" Text="Element" Value="Element" />
    <w:DropDownItem runat="server" Text="Lane" Value="Lane" />
    <w:DropDownItem runat="server" Text="Marking" Value="Marking" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="SearchCombo_ddbFeatureType1" Caption="Type" ChangeRule="OnSelectFeature1Type" />
  <w:UserControlContainer runat="server" ID="uccCrit1" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbCriteria2Type" Caption="Feature" ChangeRule="OnSelectCriteria2Type">
    <w:DropDownItem runat="server" Text="" Value="" />
    <w:DropDownItem runat="server" Text="Asset" Value="Asset" />
    <w:DropDownItem runat="server" Text="Attribute" Value="Attribute" />
    <w:DropDownItem runat="server" Text="Element" Value="Element" />
    <w:DropDownItem runat="server" Text="Lane" Value="Lane" />
    <w:DropDownItem runat="server" Text="Marking" Value="Marking" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="SearchCombo_ddbFeatureType2" Caption="Type" ChangeRule="OnSelectFeature2Type" />
  <w:UserControlContainer runat="server" ID="uccCrit2" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbCriteria3Type" Caption="Feature" ChangeRule="OnSelectCriteria3Type">
    <w:DropDownItem runat="server" Text="" Value="" />
    <w:DropDownItem runat="server" Text="Asset" Value="Asset" />
    <w:DropDownItem runat="server" Text="Attribute" Value="Attribute" />
    <w:DropDownItem runat="server" Text="Element" Value="Element" />
    <w:DropDownItem runat="server" Text="Lane" Value="Lane" />
    <w:DropDownItem runat="server" Text="Marking" Value="Marking" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="SearchCombo_ddbFeatureType3" Caption="Type" ChangeRule="OnSelectFeature3Type" />
  <w:UserControlContainer runat="server" ID="uccCrit3" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbCriteria4Type" Caption="Feature" ChangeRule="OnSelectCriteria4Type">
    <w:DropDownItem runat="server" Text="" Value="" />
    <w:DropDownItem runat="server" Text="Asset" Value="Asset" />
    <w:DropDownItem runat="server" Text="Attribute" Value="Attribute" />
    <w:DropDownItem runat="server" Text="Element" Value="Element" />
    <w:DropDownItem runat="server" Text="Lane" Value="Lane" />
    <w:DropDownItem runat="server" Text="Marking" Value="Marking" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="SearchCombo_ddbFeatureType4" Caption="Type" ChangeRule="OnSelectFeature4Type" />
  <w:UserControlContainer runat="server" ID="uccCrit4" />
</w:GroupBox>
<w:Grid runat="server" ID="gdSearch" KeyColumn="Roadway.AssetKey" Selectable="true" SelectRule="ZoomToRoadway" SelectText="View">
  <w:GridColumn runat="server" ID="Key" Bind="Roadway.AssetKey" Hidden="true" />
  <w:GridColumn runat="server" ID="gridColumn4" Bind="Roadway.ID" HeaderText="Roadway ID" />
  <w:GridColumn runat="server" ID="gridColumn5" Bind="Roadway.UnitDesc" HeaderText="Description" />
  <w:GridColumn runat="server" ID="segStart" Bind="segStart" HeaderText="From" />
  <w:GridColumn runat="server" ID="segEnd" Bind="segEnd" HeaderText="To" />
  <w:GridColumn runat="server" ID="DistanceFrom" Bind="fromFt" Hidden="true" />
  <w:GridColumn runat="server" ID="DistanceTo" Bind="toFt" Hidden="true" />
  <w:GridColumn runat="server" ID="Length" Bind="Roadway.RoadwayLengthInFeet" Hidden="true" />
  <w:GridColumn runat="server" ID="Version" Bind="Roadway.Version" HeaderText="Version" />
  <w:GridColumn runat="server" ID="IsCurrent" Bind="Roadway.IsCurrent" HeaderText="Current" />
</w:Grid>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnEdit" Text="Edit" ServerRule="OnRoadwayEdit" />
  <w:Button runat="server" ID="btnExpire" Text="Expire" ServerRule="RoadwayExpireRule" />
  <w:Button runat="server" ID="btnActivate" Text="Re-activate" ServerRule="RoadwayActivateRule" />
  <w:Button runat="server" ID="btnMap" Text="Map">
    <w:MenuCommand runat="server" DisplayText="Selected roadways" ServerRule="OpenMapWindow" Parameter="AM.RoadwayMapModule|0" />
    <w:MenuCommand runat="server" DisplayText="All roadways" ServerRule="OpenMapWindow" Parameter="AM.RoadwayMapModule|1" />
  </w:Button>
</w:NavigationBar>
