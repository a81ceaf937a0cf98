<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.SampleSearch" %>
<w:SearchGridLayout runat="server" ID="SearchGridLayout1">
  <w:GroupBox runat="server" ID="GroupBox1" Caption="Sample units">
    <w:EditBox runat="server" ID="sampleNumEditBox" Caption="Sample unit" />
    <w:EditBox runat="server" ID="descEditBox" Caption="Description" />
  </w:GroupBox>
  <w:Grid runat="server" ID="gSampleUnits" KeyColumn="gridSampleKey" Selectable="true">
    <w:GridColumn runat="server" ID="gcSampleNum" Bind="gridSampleNum" HeaderText="Sample unit" />
    <w:GridColumn runat="server" ID="gcDesc" Bind="gridDesc" HeaderText="Description" />
  </w:Grid>
</w:SearchGridLayout>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Search" ServerRule="PerformSearch" />
  <w:Button runat="server" ID="btnSelect" Text="Select" ServerRule="Select" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="DefaultCancelRule" />
</w:NavigationBar>
