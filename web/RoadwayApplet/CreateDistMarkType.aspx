<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateDistMarkType" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebDMTcode" Caption="Code" Bind="DMType.Code" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="DMType.Description" />
  <w:DropDownBox runat="server" ID="ddbDMTuom" Caption="Unit of measure" Bind="DMType.UnitOfMeasure" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateDistMarkTypeSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateDistMarkTypeCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="DistMarkTypePopupSearch" />
</w:NavigationBar>
