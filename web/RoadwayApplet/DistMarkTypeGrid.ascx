<%@ Control Language="C#" Inherits="RoadwayApplet.DistMarkTypeGrid" %>
<w:Grid runat="server" ID="DMTGrid1" Bind="DistMarkerTypes" KeyColumn="DistMarkTypeKey" EditRule="EditDMTypeRule" DeleteRule="DeleteDMTypeRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="UnitOfMeasure" HeaderText="Unit" />
</w:Grid>
