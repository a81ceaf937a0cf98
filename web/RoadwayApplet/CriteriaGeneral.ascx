<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox runat="server" ID="ebCrit" Caption="Value" />
