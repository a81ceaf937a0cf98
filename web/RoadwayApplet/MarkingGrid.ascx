<%@ Control Language="C#" Inherits="RoadwayApplet.MarkingGrid" %>
<w:Grid runat="server" ID="MarkingGrid1" Bind="MarkingTypes|MarkingTypeCollection" KeyColumn="MarkingKey" EditRule="EditMarkingTypeRule" DeleteRule="DeleteMarkingTypeRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="AttachmentMethod" HeaderText="Attachment" />
  <w:GridColumn runat="server" ID="gcROWP" Bind="RightOfWayPositioningTrait" HeaderText="Right of way" />
  <w:GridColumn runat="server" ID="gcActivityKey" Bind="IsValueRequired" HeaderText="Value required" />
</w:Grid>
