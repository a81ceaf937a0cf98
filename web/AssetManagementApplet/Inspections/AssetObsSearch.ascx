<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's observation search. --%>
<w:EditBox runat="server" ID="SearchEdit_ebCode" Caption="Observation" SearchField="ObservationCode" />
<w:Grid runat="server" ID="gdSearch" Bind="SearchResults" KeyColumn="ObservationDefinitionKey" SelectRule="ObsSelectRule">
  <w:GridColumn runat="server" ID="gcCode" Bind="ObservationCode" HeaderText="Observation" />
  <w:GridColumn runat="server" ID="gcDescription" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:NavigationBar runat="server" ID="nbObsSearch">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:NavigationBar>
