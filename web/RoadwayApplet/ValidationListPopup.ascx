<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.ValidationListPopup" %>
<w:EditBox runat="server" ID="SearchEdit_ebDBTableID" Caption="Table" SearchField="CommonID" />
<w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
<w:Grid runat="server" ID="gTables" SearchComponent="Welririx.MetaData.Table" KeyColumn="Key" Selectable="true">
  <w:GridColumn runat="server" ID="Key" Bind="Key" Hidden="true" />
  <w:GridColumn runat="server" ID="gcTable" Bind="CommonID" HeaderText="Table" />
  <w:GridColumn runat="server" ID="gcDescription" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:Button runat="server" ID="btnSelect" Text="Select" ServerRule="OnSelect" />
