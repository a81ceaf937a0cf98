<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox runat="server" ID="gbSafety" Caption="Safety">
  <w:Grid runat="server" ID="gdSafetyMessage" Title="Safety messages (the host's, not part of this stand-in)" />
</w:GroupBox>
