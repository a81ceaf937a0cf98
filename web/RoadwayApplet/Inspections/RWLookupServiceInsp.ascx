<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RWLookupServiceInsp" %>
<w:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <w:GroupBox runat="server" ID="GroupBox1" Caption="Roadway inspections">
    <w:EditBox runat="server" ID="inspTypeEditBox" Caption="Inspection type" />
    <w:EditBox runat="server" ID="ebInspNum" Caption="Number" DataType="Int32" />
    <w:AssetControl runat="server" ID="acAsset" Caption="Roadway" Bind="Criteria.Asset" />
    <w:SearchRange runat="server" ID="srSchedDate" Caption="Scheduled">
      <w:EditBox runat="server" ID="ebSchedFrom" Caption="from" DataType="DateTime" />
      <w:EditBox runat="server" ID="ebSchedTo" Caption="to" DataType="DateTime" />
    </w:SearchRange>
    <w:SearchRange runat="server" ID="srCompDate" Caption="Completed">
      <w:EditBox runat="server" ID="ebCompFrom" Caption="from" DataType="DateTime" />
      <w:EditBox runat="server" ID="ebCompTo" Caption="to" DataType="DateTime" />
    </w:SearchRange>
  </w:GroupBox>
  <w:Grid runat="server" ID="gLookupInsp" SearchComponent="Welririx.AssetManagement.AssetInspection" KeyColumn="InspectionNumber" EditRule="OpenInspectionRule" DeleteRule="DeleteInspectionRule">
    <w:GridColumn runat="server" ID="gcNumber" Bind="InspectionNumber" HeaderText="Number" />
    <w:GridColumn runat="server" ID="gcType" Bind="InspectionType" HeaderText="Type" />
    <w:GridColumn runat="server" ID="gcRoadway" Bind="Asset.ID" HeaderText="Roadway" />
    <w:GridColumn runat="server" ID="gcScheduled" Bind="ScheduledDateTime" HeaderText="Scheduled" />
    <w:GridColumn runat="server" ID="gcCompleted" Bind="CompletedDateTime" HeaderText="Completed" />
  </w:Grid>
</w:SearchGridLayout>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:NavigationBar>
