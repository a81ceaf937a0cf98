<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's code table popup search. --%>
<w:Grid runat="server" ID="gRows" Bind="Rows" KeyColumn="Key" SelectRule="OnPick">
  <w:GridColumn runat="server" ID="gcCode" Bind="Code" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcDescription" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:Button runat="server" ID="btnClose" Text="Cancel" ServerRule="DefaultCancelRule" />
