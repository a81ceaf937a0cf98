<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's detail page chooser. --%>
<w:Grid runat="server" ID="gdDetails" Bind="Details" KeyColumn="DetailKey" SelectRule="SelectDetailRule" Title="Detail pages">
  <w:GridColumn runat="server" ID="gcPage" Bind="DetailPage" HeaderText="Page" />
  <w:GridColumn runat="server" ID="gcPageDesc" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:GroupBox runat="server" ID="gbNewDetail" Text="New detail page">
  <w:EditBox runat="server" ID="ebDetailPage" Caption="Page" Bind="ServiceInspDetail.DetailPage" MaxLength="200" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="ServiceInspDetail.Description" MaxLength="200" />
  <w:Button runat="server" ID="btnAddDetail" Text="Add and choose" ServerRule="AddDetailRule" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="PageSelectNavBar">
  <w:Button runat="server" ID="btnCancelPageSelect" Text="Cancel" ServerRule="CancelPageSelectRule" />
</w:NavigationBar>
