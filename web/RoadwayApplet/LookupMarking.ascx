<%@ Control Language="C#" Inherits="Welririx.AssetManagement.Roadway.LookupMarking" %>
<w:GroupBox runat="server" ID="GBWaterHydrantLookup" Caption="Markings">
  <w:EditBox runat="server" ID="SearchEdit_ebType" Caption="Marking type" ReadOnly="true" />
  <w:EditBox runat="server" ID="SearchEdit_ebFrom" Caption="From" DataType="Double" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbFromUOM" Caption="in" />
  <w:EditBox runat="server" ID="SearchEdit_ebTo" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="SearchCombo_ddbToUOM" Caption="in" />
</w:GroupBox>
<w:Grid runat="server" ID="gdSearch" KeyColumn="MRKKEY" SelectRule="SearchReturnRowsRule">
  <w:GridColumn runat="server" ID="gridColumn4" Bind="MRKKEY" Hidden="true" />
  <w:GridColumn runat="server" ID="gridColumn5" Bind="CHARVALUE" HeaderText="Value" />
  <w:GridColumn runat="server" ID="fromFt" Bind="DISTFROMFT" HeaderText="From" />
  <w:GridColumn runat="server" ID="fromUnit" Bind="ADDBY" HeaderText="in" />
  <w:GridColumn runat="server" ID="toFt" Bind="DISTTOFT" HeaderText="To" />
  <w:GridColumn runat="server" ID="toUnit" Bind="MODBY" HeaderText="in" />
</w:Grid>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnSearch" Text="Search" ServerRule="PerformSearch" />
</w:NavigationBar>
