<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.LookupAsset" %>
<w:Grid runat="server" ID="gdSearch" KeyColumn="ATTACHKEY" SelectRule="SearchReturnRowsRule" Title="Assets">
  <w:GridColumn runat="server" ID="gridColumn4" Bind="ATTACHKEY" Hidden="true" />
  <w:GridColumn runat="server" ID="fromFt" Bind="DISTFROMFT" HeaderText="From" />
  <w:GridColumn runat="server" ID="toFt" Bind="DISTTOFT" HeaderText="To" />
  <w:GridColumn runat="server" ID="gridColumn5" Bind="SIDE" HeaderText="Side" />
</w:Grid>
