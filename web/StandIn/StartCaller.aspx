<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<p>A stand-in for a page of the host that calls this applet, as a field with a lookup button does.</p>
<w:EditBox runat="server" ID="ebValue" Caption="Value" />
<w:Button runat="server" ID="btnCall" Text="Call" ServerRule="CallRule" />
<p>It returned:</p>
<w:Label runat="server" ID="lbReturned" />
