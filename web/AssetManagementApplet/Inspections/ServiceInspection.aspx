<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<w:UserControlContainer runat="server" ID="InspContainer" />
