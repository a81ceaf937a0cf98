<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox runat="server" ID="gbUsage" Caption="Resource usage">
  <w:Grid runat="server" ID="gdUsage" Title="Labour, equipment and material used (kept by the work-management module, not part of this host)" />
</w:GroupBox>
