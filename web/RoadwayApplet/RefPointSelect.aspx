<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RefPointSelectPage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition" Caption="Reference point">
  <w:RadioButtonArray runat="server" ID="RefPointArray">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Start" Value="S" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Middle" Value="M" />
    <w:DropDownItem runat="server" ID="hdtDDItem3" Text="End" Value="E" />
  </w:RadioButtonArray>
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Select" ServerRule="SelectRefPoint" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="CancelDeleteFeature" />
</w:NavigationBar>
