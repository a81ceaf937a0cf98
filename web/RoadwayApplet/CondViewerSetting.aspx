<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CondViewerSetting" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Stretch and inspections">
  <w:EditBox runat="server" ID="roadwayEditBox" Caption="Roadway" ReadOnly="true" />
  <w:EditBox runat="server" ID="fromEditBox" Caption="From" DataType="Double" />
  <w:DropDownBox runat="server" ID="DropDownBox1" Caption="in" ChangeRule="ChangeMeasurement1" />
  <w:EditBox runat="server" ID="toEditBox" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="DropDownBox2" Caption="in" ChangeRule="ChangeMeasurement2" />
  <w:EditBox runat="server" ID="completedEditBox" Caption="Completed on or before" DataType="DateTime" />
  <w:Label runat="server" ID="Label1" Text="Inspection types shown (none checked: all)" />
  <w:Grid runat="server" ID="inspTypeGrid" Bind="ServiceInspTypes" KeyColumn="InspectionTypeKey" MultiSelect="true">
    <w:GridColumn runat="server" ID="gridInspTypeKey" Bind="InspectionTypeKey" InternalColumnID="InspectionTypeKey" Hidden="true" />
    <w:GridColumn runat="server" ID="gridInspType" Bind="InspectionType" HeaderText="Inspection type" />
    <w:GridColumn runat="server" ID="gridInspDesc" Bind="Description" HeaderText="Description" />
  </w:Grid>
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox2" Caption="View">
  <w:Label runat="server" ID="Label2" Text="These are saved as your viewer preferences." />
  <w:DropDownBox runat="server" ID="measureDropDown" Caption="Ruler unit" />
  <w:DropDownBox runat="server" ID="zoomDropDown" Caption="Zoom (1 = 100 %)">
    <w:DropDownItem runat="server" Text="1" Value="1" />
    <w:DropDownItem runat="server" Text="0.25" Value="0.25" />
    <w:DropDownItem runat="server" Text="0.5" Value="0.5" />
    <w:DropDownItem runat="server" Text="0.75" Value="0.75" />
    <w:DropDownItem runat="server" Text="1.5" Value="1.5" />
    <w:DropDownItem runat="server" Text="2" Value="2" />
    <w:DropDownItem runat="server" Text="3" Value="3" />
    <w:DropDownItem runat="server" Text="4" Value="4" />
    <w:DropDownItem runat="server" Text="5" Value="5" />
  </w:DropDownBox>
  <w:CheckBox runat="server" ID="cbShowRoadway" Text="Show the roadway map" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="saveButton" Text="Save" ServerRule="SaveSetting" />
  <w:Button runat="server" ID="cancelButton" Text="Cancel" ServerRule="DefaultCancelRule" />
</w:NavigationBar>
