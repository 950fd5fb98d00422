<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_Login" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td><asp:Label ID="lblLoginAs" runat="server" Text="Login as" /></td>
            <td><asp:DropDownList ID="ddlLoginAs" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUserID" runat="server" Text="Badge no." /></td>
            <td><asp:TextBox ID="txtUserID" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUserPW" runat="server" Text="Password" /></td>
            <td><asp:TextBox ID="txtUserPW" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td colspan="2">
                <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
                <asp:Button ID="btnScan" runat="server" Text="Scan" OnClick="btnScan_Click" />
                <asp:Button ID="btnFirstTime" runat="server" Text="First time" OnClick="btnFirstTime_Click" />
            </td>
        </tr>
    </table>
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="hidUserFP" runat="server" />
    <asp:HiddenField ID="errNoLogin" runat="server" Value="Wrong badge number or password." />
    <asp:HiddenField ID="errNoScan" runat="server" Value="The fingerprint matches no badge." />
</asp:Content>
