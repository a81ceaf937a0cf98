<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RWCreateServiceInspection" %>
<w:GroupBox runat="server" ID="InspTypeGroupBox" Caption="Inspection">
  <w:Label runat="server" ID="lbRoadway" Caption="Roadway" Bind="ServiceInsp.Asset.ID" />
  <w:EditBox runat="server" ID="inspTypeEditBox" Caption="Inspection type" Bind="ServiceInsp.InspectionType.InspectionType" Required="true" />
  <w:Button runat="server" ID="infoButton" Text="Instructions" ServerRule="InfoButtonRule" />
  <w:EditBox runat="server" ID="ebROWP" Caption="Right of way position" Bind="ServiceInsp.RightofWayPosition.ROWP" ReadOnly="true" PopupRule="ROWPPopupSearch" />
</w:GroupBox>
<w:GroupBox runat="server" ID="scheduleGroupBox" Caption="Schedule">
  <w:EditBox runat="server" ID="scheduledDateEditBox" Caption="Scheduled" Bind="ServiceInsp.ScheduledDateTime" DataType="DateTime" />
  <w:EditBox runat="server" ID="startDateEditBox" Caption="Started" Bind="ServiceInsp.StartDateTime" DataType="DateTime" />
  <w:EditBox runat="server" ID="completedDateEditBox" Caption="Completed" Bind="ServiceInsp.CompletedDateTime" DataType="DateTime" />
  <w:EditBox runat="server" ID="completedByEditBox" Caption="Completed by" Bind="ServiceInsp.CompletedBy" />
</w:GroupBox>
<w:GroupBox runat="server" ID="gbObservations" Caption="Observations">
  <w:Grid runat="server" ID="gdObservations" Bind="ServiceInsp.Observations" KeyColumn="ObservationKey" EditRule="UpdateItemOnGrid">
    <w:GridColumn runat="server" ID="gcObservation" Bind="ObservationDefinition.ObservationCode" HeaderText="Observation" />
    <w:GridColumn runat="server" ID="gcSeverity" Bind="Severity.SeverityCode" HeaderText="Severity" />
    <w:GridColumn runat="server" ID="gcFeature" Bind="RoadwayAttributeType" HeaderText="Feature" />
    <w:GridColumn runat="server" ID="gcFeatureType" Bind="RoadwayAttributeCode" HeaderText="Type" />
    <w:GridColumn runat="server" ID="gcFeatureValue" Bind="RoadwayAttributeValue" HeaderText="Value" />
  </w:Grid>
  <w:Button runat="server" ID="btnAddObservation" Text="Add observation" ServerRule="NewItemOnGrid" />
</w:GroupBox>
<w:GroupBox runat="server" ID="CommentGroupBox" Caption="Comments">
  <w:HTMLComments runat="server" ID="HTMLComments1" Bind="ServiceInsp.Comments" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="saveButton" Text="Save" ServerRule="SaveInspectionRule" PredefinedType="Save" />
  <w:Button runat="server" ID="closeButton" Text="Close" ServerRule="DefaultCancelRule" />
</w:NavigationBar>
