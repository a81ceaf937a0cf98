<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateDistMark" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebDMname" Caption="Name" Bind="DM.Name" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="DM.Description" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateDistMarkSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateDistMarkCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="DistMarkPopupSearch" />
</w:NavigationBar>
