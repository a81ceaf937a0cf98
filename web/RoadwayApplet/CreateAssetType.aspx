<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateAssetType" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:DropDownBox runat="server" ID="ddbAssetTypes" Caption="Asset type" Bind="AssetType.AssetTypeKey">
    <w:DropDownItem runat="server" ID="dropDownItem1" Text="" Value="1" />
    <w:DropDownItem runat="server" Text="Sign" Value="101" />
    <w:DropDownItem runat="server" Text="Street light" Value="102" />
    <w:DropDownItem runat="server" Text="Culvert" Value="103" />
    <w:DropDownItem runat="server" Text="Guard rail" Value="104" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbHasDistTo" Caption="Attachment method" Bind="AssetType.AttachmentMethod">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Element positioning" Value="E" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Point with offset" Value="P" />
    <w:DropDownItem runat="server" ID="hdtDDItem3" Text="Extent with offset" Value="R" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="ebDetailPage" Caption="Detail page" Bind="AssetType.DetailPage" ReadOnly="true" PopupRule="CallDetailPagePopup" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateAssetTypeSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateAssetTypeCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="AssetTypePopupSearch" />
</w:NavigationBar>
