<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.RWUpdateServiceInsp" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Inspection">
  <w:EditBox runat="server" ID="ebInspKey" Caption="Number" Bind="ServiceInsp.InspectionNumber" ReadOnly="true" />
  <w:EditBox runat="server" ID="inspTypeEditBox" Caption="Inspection type" Bind="ServiceInsp.InspectionType.InspectionType" ReadOnly="true" />
  <w:Button runat="server" ID="infoButton" Text="Instructions" ServerRule="InfoButtonRule" />
  <w:Label runat="server" ID="lbRoadway" Caption="Roadway" Bind="ServiceInsp.Asset.ID" />
  <w:EditBox runat="server" ID="ebROWP" Caption="Right of way position" Bind="ServiceInsp.RightofWayPosition.ROWP" ReadOnly="true" PopupRule="ROWPPopupSearch" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox2" Caption="Observations">
  <w:Grid runat="server" ID="gdObservations" Bind="ServiceInsp.Observations" KeyColumn="ObservationKey" EditRule="EditObservationRule">
    <w:GridColumn runat="server" ID="gcObservation" Bind="ObservationDefinition.ObservationCode" HeaderText="Observation" />
    <w:GridColumn runat="server" ID="gcSeverity" Bind="Severity.SeverityCode" HeaderText="Severity" />
    <w:GridColumn runat="server" ID="gcFeature" Bind="RoadwayAttributeType" HeaderText="Feature" />
    <w:GridColumn runat="server" ID="gcFeatureType" Bind="RoadwayAttributeCode" HeaderText="Type" />
    <w:GridColumn runat="server" ID="gcFeatureValue" Bind="RoadwayAttributeValue" HeaderText="Value" />
  </w:Grid>
  <w:Button runat="server" ID="btnAddObservation" Text="Add observation" ServerRule="AddObservationRule" />
</w:GroupBox>
<w:Button runat="server" ID="InspTabs" Text="Tabs">
  <w:MenuCommand runat="server" ID="mcInfo" DisplayText="Information" ServerRule="SwapRule_Information" Parameter="tpInfo" />
  <w:MenuCommand runat="server" ID="mcAttachments" DisplayText="Attachments" ServerRule="SwapRule_Attachments" Parameter="tpAttachments" />
  <w:MenuCommand runat="server" ID="mcComments" DisplayText="Comments" ServerRule="SwapRule_Comments" Parameter="tpComments" />
  <w:MenuCommand runat="server" ID="mcUsage" DisplayText="Usage" ServerRule="SwapRule_Usage" Parameter="tpUsage" />
  <w:MenuCommand runat="server" ID="mcSchedules" DisplayText="Schedules" ServerRule="SwapRule_Schedules" Parameter="tpSchedules" />
  <w:MenuCommand runat="server" ID="mcSafety" DisplayText="Safety" ServerRule="SwapRule_Safety" Parameter="tpSafety" />
</w:Button>
<w:UserControlContainer runat="server" ID="InspTabContainer" />
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnSave" Text="Save" ServerRule="UpdateInspectionRule" PredefinedType="Save" />
  <w:Button runat="server" ID="btnComplete" Text="Complete" ServerRule="CompleteInspectionRule" />
  <w:Button runat="server" ID="btnClose" Text="Close" ServerRule="DefaultCloseRule" />
</w:NavigationBar>
