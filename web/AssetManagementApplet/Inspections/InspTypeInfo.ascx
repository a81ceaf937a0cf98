<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's inspection types panel. --%>
<w:Grid runat="server" ID="gdInspTypes" Bind="InspTypes" KeyColumn="InspectionTypeKey" Title="Inspection types">
  <w:GridColumn runat="server" ID="gcInspType" Bind="InspectionType" HeaderText="Code" />
  <w:GridColumn runat="server" ID="gcInspTypeDesc" Bind="Description" HeaderText="Description" />
</w:Grid>
<w:GroupBox runat="server" ID="gbNewInspType" Text="New inspection type">
  <w:EditBox runat="server" ID="ebInspType" Caption="Code" Bind="InspType.InspectionType" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="InspType.Description" />
  <w:Button runat="server" ID="btnAddInspType" Text="Add" ServerRule="AddInspTypeRule" />
</w:GroupBox>
