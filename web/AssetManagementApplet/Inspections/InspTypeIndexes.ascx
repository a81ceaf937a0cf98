<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's panel of the condition indexes an inspection type rates. --%>
<w:Grid runat="server" ID="gdIndexes" Bind="InspIndexes" KeyColumn="TypeIndexKey" Title="Condition indexes rated">
  <w:GridColumn runat="server" ID="gcIndexName" Bind="Index.InspectionIndex" HeaderText="Index" />
  <w:GridColumn runat="server" ID="gcIndexLow" Bind="Index.LowRange" HeaderText="From" />
  <w:GridColumn runat="server" ID="gcIndexHigh" Bind="Index.HighRange" HeaderText="To" />
</w:Grid>
<w:GroupBox runat="server" ID="gbAddIndex" Text="Rate another index">
  <w:DropDownBox runat="server" ID="ddbIndex" Caption="Index" Bind="NewIndex.Index.InspectionIndexKey" ListBind="AssetIndexes" ListText="InspectionIndex" ListValue="InspectionIndexKey" />
  <w:Button runat="server" ID="btnAddIndex" Text="Add" ServerRule="AddIndexRule" />
</w:GroupBox>
