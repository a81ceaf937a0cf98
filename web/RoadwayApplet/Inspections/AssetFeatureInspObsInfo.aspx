<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.AssetFeatureInspObsInfo" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Observation">
  <w:EditBox runat="server" ID="inspTypeEditBox" Caption="Inspection type" Bind="ServiceInspObservation.InspectionKey.InspectionType.InspectionType" ReadOnly="true" />
  <w:EditBox runat="server" ID="ebObservation" Caption="Observation" Bind="ServiceInspObservation.ObservationDefinition.ObservationCode" ReadOnly="true" Required="true" PopupRule="ObsSearchRule" />
  <w:EditBox runat="server" ID="ebSeverity" Caption="Severity" Bind="ServiceInspObservation.Severity.SeverityCode" ReadOnly="true" PopupRule="SeveritySearchRule" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox2" Caption="Feature observed">
  <w:DropDownBox runat="server" ID="ddbFeature" Caption="Kind" Bind="ServiceInspObservation.RoadwayAttributeType">
    <w:DropDownItem runat="server" ID="ddiElement" Text="Element" Value="Element" />
    <w:DropDownItem runat="server" ID="ddiLane" Text="Lane" Value="Lane" />
    <w:DropDownItem runat="server" ID="ddiMarking" Text="Marking" Value="Marking" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="ebFeatureType" Caption="Type" Bind="ServiceInspObservation.RoadwayAttributeCode" ReadOnly="true" PopupRule="PopupFeatures" />
  <w:EditBox runat="server" ID="ebFeatureValue" Caption="Value" Bind="ServiceInspObservation.RoadwayAttributeValue" ReadOnly="true" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox3" Caption="Comments">
  <w:HTMLComments runat="server" ID="HTMLComments1" Bind="ServiceInspObservation.Comments" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnOK" Text="OK" ServerRule="ObsInfoOKRule" PredefinedType="Save" />
  <w:Button runat="server" ID="btnCancel" Text="Cancel" ServerRule="ObsInfoCancelRule" />
</w:NavigationBar>
