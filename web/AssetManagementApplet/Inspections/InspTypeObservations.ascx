<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's panel of an inspection type's observations. --%>
<w:Grid runat="server" ID="gdObservations" Bind="ServInspTypeObservations" KeyColumn="ObservationDefinitionKey" Title="Observations">
  <w:GridColumn runat="server" ID="gcObsCode" Bind="ObservationCode" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcObsDesc" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:GroupBox runat="server" ID="gbNewObservation" Text="New observation">
  <w:EditBox runat="server" ID="ebObsCode" Caption="Code" Bind="ServInspTypeObservation.ObservationCode" />
  <w:EditBox runat="server" ID="ebObsDescription" Caption="Description" Bind="ServInspTypeObservation.Description" />
  <w:Button runat="server" ID="btnAddObservation" Text="Add" ServerRule="AddObservationRule" />
</w:GroupBox>
<w:Button runat="server" ID="btnObsDetailPages" Text="Observation detail pages" ServerRule="ObservationDetailPagesRule" />
