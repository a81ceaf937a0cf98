<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.ViewerPrefs" %>
<w:GroupBox runat="server" ID="GroupBox1" Text="View">
  <w:EditBox runat="server" ID="ebRoadway" Caption="Roadway" Bind="Roadway.ID" ReadOnly="true" />
  <w:EditBox runat="server" ID="ebROWP" Caption="Right-of-way position (empty: all)" Bind="ROWP.ROWP" PopupRule="SelectROWPRule" />
  <w:EditBox runat="server" ID="ebRWFrom" Caption="From" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbFromUOM" Caption="Unit" ChangeRule="ConvertFromUnit" />
  <w:EditBox runat="server" ID="ebRWTo" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbToUOM" Caption="Unit" ChangeRule="ConvertToUnit" />
  <w:DropDownBox runat="server" ID="ddbRulerUOM" Caption="Top ruler" />
  <w:DropDownBox runat="server" ID="ddbBottomRulerUOM" Caption="Bottom ruler" />
  <w:DropDownBox runat="server" ID="ddbZoom" Caption="Zoom (1 = 100 %)" Editable="true">
    <w:DropDownItem runat="server" ID="dropDownItem1" Text="0.25" Value="0.25" />
    <w:DropDownItem runat="server" ID="dropDownItem2" Text="0.5" Value="0.5" />
    <w:DropDownItem runat="server" ID="dropDownItem3" Text="0.75" Value="0.75" />
    <w:DropDownItem runat="server" ID="dropDownItem4" Text="1" Value="1" />
    <w:DropDownItem runat="server" ID="dropDownItem5" Text="1.5" Value="1.5" />
    <w:DropDownItem runat="server" ID="dropDownItem6" Text="2" Value="2" />
    <w:DropDownItem runat="server" ID="dropDownItem7" Text="3" Value="3" />
    <w:DropDownItem runat="server" ID="dropDownItem8" Text="4" Value="4" />
    <w:DropDownItem runat="server" ID="dropDownItem9" Text="5" Value="5" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="ebViewDate" Caption="View date" DataType="DateTime" />
  <w:CheckBox runat="server" ID="cbShowRoadway" Text="Show the roadway map" />
  <w:CheckBox runat="server" ID="cbShowSchematic" Text="Show the schematic" />
</w:GroupBox>
<w:TabPane runat="server" ID="TabPane1">
  <w:TabPage runat="server" ID="tpFeatures" Text="Features" />
  <w:TabPage runat="server" ID="tpInspections" Text="Inspections" />
  <w:TabPage runat="server" ID="tpWorkOrders" Text="Work Orders" Visible="false" />
  <w:TabPage runat="server" ID="tpServiceRequests" Text="Service Requests" Visible="false" />
  <w:TabPage runat="server" ID="tpUsePermits" Text="Use Permits" Visible="false" />
  <w:TabPage runat="server" ID="tpCDRBuilding" Text="Building Permits" Visible="false" />
  <w:TabPage runat="server" ID="tpCDRLicense" Text="Licenses" Visible="false" />
  <w:TabPage runat="server" ID="tpCDRCase" Text="Cases" Visible="false" />
  <w:TabPage runat="server" ID="tpCDRPlanning" Text="Planning" Visible="false" />
  <w:TabPage runat="server" ID="tpCDRProject" Text="Projects" Visible="false" />
</w:TabPane>
<w:NavigationBar runat="server" ID="navbarViewerPrefs">
  <w:Button runat="server" ID="button1" Text="OK" ServerRule="SavePrefsRule" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="DefaultCancelRule" />
</w:NavigationBar>
