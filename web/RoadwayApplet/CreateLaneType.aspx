<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateLaneType" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebMRKtypeCode" Caption="Code" Bind="LaneType.Code" />
  <w:EditBox runat="server" ID="ebDescription" Caption="Description" Bind="LaneType.Description" />
  <w:DropDownBox runat="server" ID="ddbHasDistTo" Caption="Attachment method" Bind="LaneType.AttachmentMethod">
    <w:DropDownItem runat="server" ID="hdtDDItem1" Text="Element positioning" Value="E" />
    <w:DropDownItem runat="server" ID="hdtDDItem2" Text="Point with offset" Value="P" />
    <w:DropDownItem runat="server" ID="hdtDDItem3" Text="Extent with offset" Value="R" />
  </w:DropDownBox>
  <w:DropDownBox runat="server" ID="ddbROWPos" Caption="Right of way position" Bind="LaneType.RightOfWayPositioningTrait">
    <w:DropDownItem runat="server" Text="Any" Value="A" />
    <w:DropDownItem runat="server" Text="Required" Value="R" />
    <w:DropDownItem runat="server" Text="None" Value="N" />
  </w:DropDownBox>
  <w:CheckBox runat="server" ID="chkValRequired" Text="Value required" Bind="LaneType.IsValueRequired" />
  <w:EditBox runat="server" ID="ebDBTableID" Caption="Validation list" Bind="Table.CommonID" PopupRule="ValidationListPopup" />
  <w:EditBox runat="server" ID="ebDetailPage" Caption="Detail page" Bind="LaneType.DetailPage" ReadOnly="true" PopupRule="CallDetailPagePopup" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateLaneTypeSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateLaneTypeCloseRule" />
  <w:Button runat="server" ID="button3" Text="Copy from template" ServerRule="LaneTypePopupSearch" />
</w:NavigationBar>
