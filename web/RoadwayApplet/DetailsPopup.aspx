<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.DetailsPopup" %>
<w:Grid runat="server" ID="DetailTypeGrid" KeyColumn="DETAILPG" Selectable="true">
  <w:GridColumn runat="server" ID="intName" Bind="DETAILPG" HeaderText="Detail page" />
</w:Grid>
<w:NavigationBar runat="server" ID="PageNavBar">
  <w:Button runat="server" ID="button1" Text="Select" ServerRule="OnSelect" />
  <w:Button runat="server" ID="button2" Text="Cancel" ServerRule="CloseRule" />
</w:NavigationBar>
