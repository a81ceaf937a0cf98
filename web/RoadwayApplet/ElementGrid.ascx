<%@ Control Language="C#" Inherits="RoadwayApplet.ElementGrid" %>
<w:Grid runat="server" ID="ElementGrid1" Bind="ElementTypes|ElementTypeCollection" KeyColumn="ElementKey" EditRule="EditElementTypeRule" DeleteRule="DeleteElementTypeRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcHasDistanceToTrait" Bind="AttachmentMethod" HeaderText="Attachment" />
  <w:GridColumn runat="server" ID="gcHasROWPtrait" Bind="RightOfWayPositioningTrait" HeaderText="Right of way" />
  <w:GridColumn runat="server" ID="gcActivityKey" Bind="IsValueRequired" HeaderText="Value required" />
</w:Grid>
