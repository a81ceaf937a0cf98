<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox runat="server" ID="gbAttachments" Caption="Attachments">
  <w:AttachmentsCtl runat="server" ID="AttachmentsCtl1" />
</w:GroupBox>
