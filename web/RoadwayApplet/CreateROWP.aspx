<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateROWP" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebELMtypeCode" Caption="Code" Bind="ROWP.ROWP" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="ROWP.Description" />
  <w:EditBox runat="server" ID="ebReverseROWP" Caption="Reverse position" Bind="ROWP.ReverseROWP" PopupRule="ROWPPopupSearch" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateROWPSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateROWPCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="ROWPPopupSearch" />
</w:NavigationBar>
