<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's inspection type panel. --%>
<w:GroupBox runat="server" ID="gbInspType" Text="Inspection type">
  <w:EditBox runat="server" ID="ebInspType" Caption="Code" Bind="InspType.InspectionType" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="InspType.Description" />
  <w:EditBox runat="server" ID="ebInstructions" Caption="Instructions" Bind="InspType.Instructions" />
  <w:DropDownBox runat="server" ID="ddbObservations" Caption="Observations" Bind="InspType.ObservationSetting">
    <w:DropDownItem runat="server" Text="Optional" Value="ObservationOptional" />
    <w:DropDownItem runat="server" Text="Required" Value="ObservationRequired" />
    <w:DropDownItem runat="server" Text="None" Value="NoObservationRequired" />
  </w:DropDownBox>
  <w:Button runat="server" ID="btnSaveInspType" Text="Save" ServerRule="SaveInspTypeRule" />
</w:GroupBox>
