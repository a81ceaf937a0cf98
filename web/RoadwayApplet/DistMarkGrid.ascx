<%@ Control Language="C#" Inherits="RoadwayApplet.DistMarkGrid" %>
<w:Grid runat="server" ID="DMGrid1" Bind="DistMarkers|DistanceMarkerTypeCollection" KeyColumn="DistanceMarkerKey|DistMarkTypeKey" EditRule="EditDMRule" DeleteRule="DeleteDMRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Name|Code" HeaderText="Name" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
</w:Grid>
