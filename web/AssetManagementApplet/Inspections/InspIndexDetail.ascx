<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%-- Stand-in for the host's panel of a rated condition index. --%>
<w:GroupBox runat="server" ID="gbIndex" Text="Condition index">
  <w:Label runat="server" ID="lbIndexName" Caption="Index" Bind="AssetInspectionIndex.InspectionIndex" />
  <w:Label runat="server" ID="lbIndexLow" Caption="From" Bind="AssetInspectionIndex.LowRange" />
  <w:Label runat="server" ID="lbIndexHigh" Caption="To" Bind="AssetInspectionIndex.HighRange" />
  <w:Label runat="server" ID="lbIndexHistory" Caption="Life history shown" Bind="AssetInspectionIndex.ShowLifeHistory" />
</w:GroupBox>
