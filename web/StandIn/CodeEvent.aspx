<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<p>A stand-in for the host's code event editor: the method that handles the event.</p>
<w:EditBox runat="server" ID="ebMethodName" Caption="Method" />
<w:Button runat="server" ID="btnSave" Text="Save" ServerRule="CodeEventSaveRule" />
<w:Button runat="server" ID="btnCancel" Text="Cancel" ServerRule="CodeEventCancelRule" />
