<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateAssetPage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:AssetControl runat="server" ID="AssetControl1" Caption="Asset ID" Bind="RoadwayAsset.AssociatedAsset" />
  <w:DropDownBox runat="server" ID="ddbMeasFrom" Caption="Measured from">
    <w:DropDownItem runat="server" ID="dropDownItem11" Text="Roadway start" Value="RS" />
    <w:DropDownItem runat="server" ID="dropDownItem12" Text="Roadway end" Value="RE" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="distStartBox" Caption="From" DataType="Double" PopupRule="DistCalcStartBox" ChangeRule="OnStartBoxChange" />
  <w:DropDownBox runat="server" ID="ddbFromUOM" Caption="Unit" ChangeRule="ConvertFromUnit" />
  <w:EditBox runat="server" ID="distEndBox" Caption="To" DataType="Double" PopupRule="DistCalcEndBox" />
  <w:DropDownBox runat="server" ID="ddbToUOM" Caption="Unit" ChangeRule="ConvertToUnit" />
  <w:EditBox runat="server" ID="ebRefPoint" Caption="From the reference point" ReadOnly="true" />
  <w:EditBox runat="server" ID="ebCrossFrom" Caption="Across the road from" DataType="Double" PopupRule="DistCalcCrossStartBox" />
  <w:DropDownBox runat="server" ID="ddbUOMcrossFrom" Caption="Unit" ChangeRule="ConvertCrossFromUnit" />
  <w:EditBox runat="server" ID="ebCrossTo" Caption="Across the road to" DataType="Double" PopupRule="DistCalcCrossEndBox" />
  <w:DropDownBox runat="server" ID="ddbUOMcrossTo" Caption="Unit" ChangeRule="ConvertCrossToUnit" />
  <w:EditBox runat="server" ID="ebOffset" Caption="Offset from" DataType="Double" />
  <w:EditBox runat="server" ID="ebOffsetTo" Caption="Offset to" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbOffsetUOM" Caption="Offset unit" />
  <w:EditBox runat="server" ID="ebROWP" Caption="Right-of-way position" Bind="RoadwayAsset.RightOfWayPosition.ROWP" PopupRule="PopupROWPSelector" />
  <w:DropDownBox runat="server" ID="SchmIconDDB" Caption="Schematic icon" Bind="RoadwayAsset.SchematicIcon">
    <w:DropDownItem runat="server" ID="dropDownItem1" Text="None" Value="NONE" />
    <w:DropDownItem runat="server" ID="dropDownItem2" Text="Intersection" Value="INTERSECTION" />
    <w:DropDownItem runat="server" ID="dropDownItem3" Text="Interchange" Value="INTERCHANGE" />
    <w:DropDownItem runat="server" ID="dropDownItem4" Text="Overpass" Value="OVERPASS" />
    <w:DropDownItem runat="server" ID="dropDownItem5" Text="Underpass" Value="UNDERPASS" />
    <w:DropDownItem runat="server" ID="dropDownItem6" Text="Signalized" Value="SIGNALIZED" />
    <w:DropDownItem runat="server" ID="dropDownItem7" Text="Roundabout" Value="ROUNDABOUT" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbSide" Caption="Side" Bind="RoadwayAsset.Side">
    <w:DropDownItem runat="server" ID="dropDownItem8" Text="Both" Value="B" />
    <w:DropDownItem runat="server" ID="dropDownItem9" Text="Left" Value="L" />
    <w:DropDownItem runat="server" ID="dropDownItem10" Text="Right" Value="R" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="ebEffective" Caption="Effective" Bind="RoadwayAsset.EffectiveDate" DataType="DateTime" />
  <w:EditBox runat="server" ID="ebExpire" Caption="Expires" Bind="RoadwayAsset.ExpireDateTime" DataType="DateTime" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateAssetSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateAssetCloseRule" />
</w:NavigationBar>
