<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:SearchRange runat="server" ID="srNumber" Caption="Number">
  <w:EditBox runat="server" ID="ebFromNum" Caption="from" />
  <w:EditBox runat="server" ID="ebToNum" Caption="to" />
</w:SearchRange>
