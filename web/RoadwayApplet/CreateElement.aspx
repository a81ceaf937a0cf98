<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateElementPage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebMRKtypeCode" Caption="Element type" Bind="ElementType.Code" ReadOnly="true" />
  <w:EditBox runat="server" ID="EditBox1" Caption="Description" Bind="ElementType.Description" ReadOnly="true" />
  <w:DropDownBox runat="server" ID="ddbMeasFrom" Caption="Measure from" ChangeRule="OnStartBoxChange">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Roadway start" Value="RS" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Roadway end" Value="RE" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="distStartBox" Caption="From" DataType="Double" PopupRule="DistCalcStartBox" ChangeRule="OnStartBoxChange" />
  <w:DropDownBox runat="server" ID="ddbFromUOM" Caption="Unit" ChangeRule="ConvertFromUnit" />
  <w:EditBox runat="server" ID="distEndBox" Caption="To" DataType="Double" PopupRule="DistCalcEndBox" />
  <w:DropDownBox runat="server" ID="ddbToUOM" Caption="Unit" ChangeRule="ConvertToUnit" />
  <w:EditBox runat="server" ID="ebRefPoint" Caption="From reference point" ReadOnly="true" />
  <w:EditBox runat="server" ID="ebROWP" Caption="Right of way position" Bind="Element.RightOfWayPosition.ROWP" PopupRule="PopupROWPSelector" />
  <w:EditBox runat="server" ID="ebOffset" Caption="Offset from" />
  <w:EditBox runat="server" ID="ebOffsetTo" Caption="Offset to" />
  <w:DropDownBox runat="server" ID="ddbOffsetUOM" Caption="Offset unit" />
  <w:EditBox runat="server" ID="ebValue" Caption="Value" Bind="Element.CharacterFieldValue" />
  <w:EditBox runat="server" ID="ebEffective" Caption="Effective" Bind="Element.EffectiveDate" />
  <w:EditBox runat="server" ID="ebExpire" Caption="Expires" Bind="Element.ExpireDateTime" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateElementSaveRule" PredefinedType="Save" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateElementCloseRule" />
</w:NavigationBar>
