<%@ Control Language="C#" Inherits="RoadwayApplet.ROWPGrid" %>
<w:Grid runat="server" ID="ROWPGrid1" Bind="ROWPTypes|ROWPCollection" KeyColumn="ROWPKey" EditRule="EditROWPTypeRule" DeleteRule="DeleteROWPTypeRule">
  <w:GridColumn runat="server" ID="gcROWP" Bind="Code" HeaderText="Position" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="ReverseROWP" HeaderText="Reverse position" />
</w:Grid>
