<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.RoadwayInspObsInfo" %>
<w:GroupBox runat="server" ID="GroupBox1" Caption="Observation">
  <w:EditBox runat="server" ID="inspTypeEditBox" Caption="Inspection type" ReadOnly="true" />
  <w:EditBox runat="server" ID="obsEditBox" Caption="Observation" />
  <w:EditBox runat="server" ID="measurementEditBox" Caption="Measurement" DataType="Double" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox2" Caption="Location">
  <w:DropDownBox runat="server" ID="measuredFromDropDownBox" Caption="Measured from" />
  <w:EditBox runat="server" ID="offsetEditBox" Caption="Offset" DataType="Double" />
  <w:EditBox runat="server" ID="relativeDisFromEditBox" Caption="From" DataType="Double" />
  <w:DropDownBox runat="server" ID="DropDownBox1" Caption="in" />
  <w:EditBox runat="server" ID="relativeDisToEditBox" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="DropDownBox2" Caption="in" />
  <w:EditBox runat="server" ID="widthEditBox" Caption="Width" DataType="Double" />
  <w:EditBox runat="server" ID="sampleUnitEditBox" Caption="Sample unit" />
</w:GroupBox>
<w:GroupBox runat="server" ID="GroupBox3" Caption="Comments">
  <w:HTMLComments runat="server" ID="HTMLComments1" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1" />
