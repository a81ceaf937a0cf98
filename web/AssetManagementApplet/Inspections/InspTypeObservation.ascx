<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's observation panel. --%>
<w:GroupBox runat="server" ID="gbObservation" Text="Observation">
  <w:EditBox runat="server" ID="ebObsCode" Caption="Code" Bind="InspTypeObs.ObservationCode" />
  <w:EditBox runat="server" ID="ebObsDescription" Caption="Description" Bind="InspTypeObs.Description" />
  <w:Button runat="server" ID="btnSaveObservation" Text="Save" ServerRule="SaveObservationRule" />
</w:GroupBox>
