<%@ Control Language="C#" Inherits="RoadwayApplet.RoadwayViewerControl" %>
<w:RoadwayViewer runat="server" ID="RoadwayViewer1" />
