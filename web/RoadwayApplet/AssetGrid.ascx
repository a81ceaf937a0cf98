<%@ Control Language="C#" Inherits="RoadwayApplet.AssetGrid" %>
<w:Grid runat="server" ID="AssetGrid1" Bind="AssetTypes|AssetTypeCollection" KeyColumn="AssetTypeKey" EditRule="EditAssetTypeRule" DeleteRule="DeleteAssetTypeRule">
  <w:GridColumn runat="server" ID="gcActivityKey" Bind="AssetTypeKey" HeaderText="Asset type" />
  <w:GridColumn runat="server" ID="gcActivityGroup" Bind="AssetTypeKey_Reference.Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcExpirationDate" Bind="AssetTypeKey_Reference.Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDistTo" Bind="AttachmentMethod" HeaderText="Attachment" />
</w:Grid>
