<%@ Control Language="C#" Inherits="RoadwayApplet.LaneGrid" %>
<w:Grid runat="server" ID="LaneGrid1" Bind="LaneTypes|LaneTypeCollection" KeyColumn="LaneKey" EditRule="EditLaneTypeRule" DeleteRule="DeleteLaneTypeRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="AttachmentMethod" HeaderText="Attachment" />
  <w:GridColumn runat="server" ID="gcROWP" Bind="RightOfWayPositioningTrait" HeaderText="Right of way" />
  <w:GridColumn runat="server" ID="gcActivityKey" Bind="IsValueRequired" HeaderText="Value required" />
</w:Grid>
