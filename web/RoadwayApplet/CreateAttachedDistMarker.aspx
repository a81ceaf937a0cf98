<%@ Page Language="C#" Inherits="Welririx.AssetManagement.Roadway.CreateAttDistMarkPage" %>
<w:GroupBox runat="server" ID="gbCreateActivityDefinition">
  <w:EditBox runat="server" ID="ebMRKtypeCode" Caption="Distance marker type" Bind="DMType.Code" ReadOnly="true" />
  <w:DropDownBox runat="server" ID="ddbDM" Caption="Distance marker" Bind="AttDistMarker.DistanceMarker.DistanceMarkerKey" ListBind="DistMarkerCollection" ListText="Name" ListValue="DistanceMarkerKey" Required="true">
    <w:DropDownItem runat="server" Text="" Value="" />
  </w:DropDownBox>
  <w:EditBox runat="server" ID="distStartBox" Caption="From" DataType="Double" Required="true" />
  <w:DropDownBox runat="server" ID="ddbFromUOM" Caption="Unit" ChangeRule="ConvertFromUnit" />
  <w:EditBox runat="server" ID="distEndBox" Caption="To" DataType="Double" />
  <w:DropDownBox runat="server" ID="ddbToUOM" Caption="Unit" ChangeRule="ConvertToUnit" />
  <w:EditBox runat="server" ID="ebDMStarNum" Caption="Marker numbering from" Bind="AttDistMarker.DistanceMarkerFrom" DataType="Double" />
  <w:EditBox runat="server" ID="ebDMEndNum" Caption="Marker numbering to" Bind="AttDistMarker.DistanceMarkerTo" DataType="Double" />
  <w:EditBox runat="server" ID="ebEffective" Caption="Effective" Bind="AttDistMarker.EffectiveDate" DataType="DateTime" />
  <w:EditBox runat="server" ID="ebExpire" Caption="Expires" Bind="AttDistMarker.ExpireDateTime" DataType="DateTime" />
</w:GroupBox>
<w:NavigationBar runat="server" ID="NavigationBar1">
  <w:Button runat="server" ID="button1" Text="Save" ServerRule="CreateADMSaveRule" />
  <w:Button runat="server" ID="button2" Text="Close" ServerRule="CreateADMCloseRule" />
</w:NavigationBar>
