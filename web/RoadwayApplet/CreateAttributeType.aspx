<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateAttributeType" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebMRKtypeCode" Caption="Code" Bind="AttributeType.Code" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="AttributeType.Description" />
  <w:DropDownBox runat="server" ID="ddbAttrDataType" Caption="Data type" Bind="AttributeType.DataType" ChangeRule="AttributeTypeSelected">
    <w:DropDownItem runat="server" ID="dropDownItem1" Text="Select…" Value="" />
    <w:DropDownItem runat="server" Text="Text" Value="TEXT" />
    <w:DropDownItem runat="server" Text="Number" Value="NUMBER" />
    <w:DropDownItem runat="server" Text="Date" Value="DATE" />
    <w:DropDownItem runat="server" Text="Validation list" Value="LIST" />
    <w:DropDownItem runat="server" Text="Distance marker" Value="DISTMARK" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbHasDistTo" Caption="Attachment method" Bind="AttributeType.AttachmentMethod">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Element positioning" Value="E" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Point with offset" Value="P" />
    <w:DropDownItem runat="server" ID="hdtDDItem3" Text="Extent with offset" Value="R" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="EditBox1" Caption="Length" Bind="AttributeType.AttributeLength" />
  <w:EditBox runat="server" ID="EditBox2" Caption="Decimals" Bind="AttributeType.Decimals" />
  <w:CheckBox runat="server" ID="chkValRequired" Text="Value required" Bind="AttributeType.IsValueRequired" />
  <w:EditBox runat="server" ID="ebDBTableID" Caption="Validation list" Bind="Table.CommonID" PopupRule="ValidationListPopup" />
  <w:EditBox runat="server" ID="ebDetailPage" Caption="Detail page" Bind="AttributeType.DetailPage" ReadOnly="true" PopupRule="CallDetailPagePopup" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateAttributeTypeSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateAttributeTypeCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="AttributeTypePopupSearch" />
</w:NavigationBar>
