<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_Setting" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td><asp:Label ID="lblDataSource" runat="server" Text="Data folder" /></td>
            <td><asp:TextBox ID="txtDataSource" runat="server" Width="400px" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblTimeout" runat="server" Text="Session warning (minutes)" /></td>
            <td><asp:TextBox ID="txtTimeout" runat="server" Width="40px" /></td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSubmit_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td>
        </tr>
    </table>
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="errNoData" runat="server" Value="The folder holds no attendance data." />
    <asp:HiddenField ID="hidHTML" runat="server" />
</asp:Content>
