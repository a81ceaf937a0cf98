<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's empty panel of the inspection types tree. --%>
<p>Choose a node of the tree.</p>
