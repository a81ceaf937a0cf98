<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's panel of an observation's severities. --%>
<w:Label runat="server" ID="lbObservation" Caption="Observation" Bind="NewSeverity.ObservationDefinitionKey.ObservationCode" />
<w:Grid runat="server" ID="gdSeverities" Bind="ObsSeverity" KeyColumn="SeverityKey" DeleteRule="DeleteSeverityRule" Title="Severities">
  <w:GridColumn runat="server" ID="gcSevCode" Bind="SeverityCode" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcSevDesc" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:GroupBox runat="server" ID="gbNewSeverity" Text="New severity">
  <w:EditBox runat="server" ID="ebSevCode" Caption="Code" Bind="NewSeverity.SeverityCode" />
  <w:EditBox runat="server" ID="ebSevDescription" Caption="Description" Bind="NewSeverity.Description" />
  <w:Button runat="server" ID="btnAddSeverity" Text="Add" ServerRule="AddSeverityRule" />
</w:GroupBox>
