<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<p>A stand-in for another part of the host. It was called as:</p>
<w:Label runat="server" ID="lbCalledWith" />
<w:Button runat="server" ID="btnClose" Text="Back" ServerRule="StandInCloseRule" />
