<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the host's service inspection page, around a module's inspection view. --%>
<w:UserControlContainer runat="server" ID="InspContainer" />
