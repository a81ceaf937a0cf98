<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateAttributePage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebMRKtypeCode" Caption="Attribute type" Bind="AttributeType.Code" ReadOnly="true" />
  <w:EditBox runat="server" ID="EditBox1" Caption="Description" Bind="AttributeType.Description" ReadOnly="true" />
  <w:DropDownBox runat="server" ID="ddbMeasFrom" Caption="Measure from" ChangeRule="OnStartBoxChange">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Roadway start" Value="RS" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Roadway end" Value="RE" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="distStartBox" Caption="From" DataType="Double" PopupRule="DistCalcStartBox" ChangeRule="OnStartBoxChange" />
  <w:DropDownBox runat="server" ID="ddbFromUOM" Caption="Unit" ChangeRule="ConvertFromUnit" />
  <w:EditBox runat="server" ID="distEndBox" Caption="To" DataType="Double" PopupRule="DistCalcEndBox" />
  <w:DropDownBox runat="server" ID="ddbToUOM" Caption="Unit" ChangeRule="ConvertToUnit" />
  <w:EditBox runat="server" ID="ebRefPoint" Caption="From reference point" ReadOnly="true" />
  <w:EditBox runat="server" ID="ebValue" Caption="Value" Bind="RWAttribute.CharacterFieldValue" />
  <w:EditBox runat="server" ID="ebEffective" Caption="Effective" Bind="RWAttribute.EffectiveDate" />
  <w:EditBox runat="server" ID="ebExpire" Caption="Expires" Bind="RWAttribute.ExpireDateTime" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateAttributeSaveRule" PredefinedType="Save" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateAttributeCloseRule" />
</w:NavigationBar>
