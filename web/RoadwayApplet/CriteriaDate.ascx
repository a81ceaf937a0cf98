<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:SearchRange runat="server" ID="srDate" Caption="Date">
  <w:EditBox runat="server" ID="ebFromDate" Caption="from" />
  <w:EditBox runat="server" ID="ebToDate" Caption="to" />
</w:SearchRange>
