<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's panel of an inspection type's detail pages. --%>
<w:Grid runat="server" ID="gdDetailLinks" Bind="DetailLinks" KeyColumn="DetailLinkKey" DeleteRule="RemoveDetailLinkRule" Title="Detail pages">
  <w:GridColumn runat="server" ID="gcDetailPage" Bind="Detail.DetailPage" HeaderText="Page" />
  <w:GridColumn runat="server" ID="gcDetailDesc" Bind="Detail.Description" HeaderText="Description" />
  <w:GridColumn runat="server" ID="gcDetailOf" Bind="Detail.BusinessObject" HeaderText="Of" />
</w:Grid>
<w:Button runat="server" ID="btnAddDetailLink" Text="Add" ServerRule="AddDetailLinkRule" />
