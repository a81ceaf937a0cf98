<%@ Control Language="C#" Inherits="RoadwayApplet.AttributeGrid" %>
<w:Grid runat="server" ID="AttributeGrid1" Bind="AttributeTypes|AttributeTypeCollection" KeyColumn="AttributeTypeKey" EditRule="EditAttributeTypeRule" DeleteRule="DeleteAttributeTypeRule">
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gridColumn1" Bind="DataType" HeaderText="Data type" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="AttachmentMethod" HeaderText="Attachment" />
  <w:GridColumn runat="server" ID="gcActivityKey" Bind="IsValueRequired" HeaderText="Value required" />
</w:Grid>
