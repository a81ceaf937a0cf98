<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:RoadwayConditionViewer runat="server" ID="ConditionViewer" />
