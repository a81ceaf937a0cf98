<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox runat="server" ID="SearchEdit_ebDegree" Caption="Degree" SearchField="DegreeCode" />
<w:EditBox runat="server" ID="SearchEdit_ebDescription" Caption="Description" SearchField="Description" />
<w:Grid runat="server" ID="gdSearch" SearchComponent="Welririx.AssetManagement.Roadway.FeatureInspectionTypeObservationDegree" KeyColumn="DegreeKey" SelectRule="SearchSelectRule">
  <w:GridColumn runat="server" ID="gcObservation" Bind="ObservationDefinitionKey.ObservationCode" HeaderText="Observation" />
  <w:GridColumn runat="server" ID="gcDegree" Bind="DegreeCode" HeaderText="Degree" />
  <w:GridColumn runat="server" ID="gcDescription" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:NavigationBar runat="server" ID="nbSearch">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:NavigationBar>
