<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's page of an inspection type's instructions. --%>
<w:Label runat="server" ID="lbInspType" Caption="Inspection type" Bind="InspectionType.InspectionType" />
<w:Label runat="server" ID="lbDescription" Caption="Description" Bind="InspectionType.Description" />
<w:Label runat="server" ID="lbInstructions" Caption="Instructions" Bind="InspectionType.Instructions" />
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="btnClose" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
