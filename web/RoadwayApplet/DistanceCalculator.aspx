<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.DistanceCalculatorPage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebDistance" Caption="Distance" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbDistanceUOM" Caption="Unit" />
  <w:DropDownBox runat="server" ID="ddbDirection" Caption="Toward" />
  <w:DropDownBox runat="server" ID="ddbMeasFrom" Caption="Measured from" ChangeRule="OnChangeMeasureFrom">
    <w:DropDownItem runat="server" ID="dropDownItem1" Text="Start of the feature" Value="S" />
    <w:DropDownItem runat="server" ID="dropDownItem2" Text="Centre of the feature" Value="C" />
    <w:DropDownItem runat="server" ID="dropDownItem3" Text="End of the feature" Value="E" />
    <w:DropDownItem runat="server" ID="dropDownItem4" Text="End of the roadway" Value="EoR" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbFeatCategory" Caption="Feature category" ChangeRule="OnChangeFeatCategory">
    <w:DropDownItem runat="server" ID="dropDownItem5" Text="Element" Value="E" />
    <w:DropDownItem runat="server" ID="dropDownItem6" Text="Lane" Value="L" />
    <w:DropDownItem runat="server" ID="dropDownItem7" Text="Marking" Value="M" />
    <w:DropDownItem runat="server" ID="dropDownItem8" Text="Asset" Value="A" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbFeatType" Caption="Feature type" ChangeRule="OnChangeFeatType" />
  <w:EditBox runat="server" ID="ebFeatId" Caption="Feature" ReadOnly="true" PopupRule="OnPopupFeatures" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Calculate" ServerRule="CalculateDistance" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CloseRule" />
</w:NavigationBar>
