<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox runat="server" ID="CommentGroupBox" Caption="Comments">
  <w:HTMLComments runat="server" ID="HTMLComments1" Bind="ServiceInsp.Comments" />
</w:GroupBox>
