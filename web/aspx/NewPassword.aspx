<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_NewPassword" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td><asp:Label ID="lblUserID" runat="server" Text="Badge no." /></td>
            <td><asp:TextBox ID="txtUserID" runat="server" ReadOnly="true" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUserName" runat="server" Text="Name" /></td>
            <td><asp:TextBox ID="txtUserName" runat="server" ReadOnly="true" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblNewPW" runat="server" Text="New password" /></td>
            <td><asp:TextBox ID="txtUserPW" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSubmit_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td>
        </tr>
    </table>
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="hidHTML" runat="server" />
</asp:Content>
