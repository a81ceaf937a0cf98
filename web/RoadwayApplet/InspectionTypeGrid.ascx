<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid runat="server" ID="InspTypeGrid" KeyColumn="gcPriKey" MultiSelect="true" Title="Inspection types">
  <w:GridColumn runat="server" ID="gcTypeCode" InternalColumnID="TypeCode" Bind="gcTypeCode" HeaderText="Source" />
  <w:GridColumn runat="server" ID="gcID" InternalColumnID="ID" Bind="gcID" HeaderText="Inspection type" />
  <w:GridColumn runat="server" ID="gcAssetTypeCode" InternalColumnID="AssetTypeCode" Bind="gcAssetTypeCode" HeaderText="Asset type key" Hidden="true" />
  <w:GridColumn runat="server" ID="gcAssetType" Bind="gcAssetType" HeaderText="Asset type" />
</w:Grid>
