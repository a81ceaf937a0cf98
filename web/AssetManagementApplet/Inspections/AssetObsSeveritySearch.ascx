<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's severity search. --%>
<w:EditBox runat="server" ID="SearchEdit_ebCode" Caption="Severity" SearchField="SeverityCode" />
<w:Grid runat="server" ID="gdSearch" Bind="SearchResults" KeyColumn="SeverityKey" SelectRule="ObsSelectRule">
  <w:GridColumn runat="server" ID="gcObservation" Bind="ObservationDefinitionKey.ObservationCode" HeaderText="Observation" />
  <w:GridColumn runat="server" ID="gcCode" Bind="SeverityCode" HeaderText="Severity" />
  <w:GridColumn runat="server" ID="gcDescription" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:NavigationBar runat="server" ID="nbSevSearch">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:NavigationBar>
