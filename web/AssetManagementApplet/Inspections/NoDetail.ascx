<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<p>Choose a node of the tree.</p>
