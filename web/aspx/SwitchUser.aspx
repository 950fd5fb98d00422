<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_SwitchUser" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td>
                <asp:Label ID="lblRowCount" runat="server" Text="Rows a page" />
                <asp:TextBox ID="txtRowCount" runat="server" Width="30px" AutoPostBack="true" OnTextChanged="txtRowCound_TextChanged" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td>
        </tr>
    </table>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="10" AllowPaging="true" AllowSorting="true"
        OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_PageIndexChanging"
        OnSorting="GridView1_Sorting" OnRowCommand="GridView1_RowCommand">
        <Columns>
            <asp:BoundField DataField="No" HeaderText="No." />
            <asp:ButtonField ButtonType="Link" CommandName="Select" DataTextField="BadgeNo" SortExpression="BadgeNo" HeaderText="Badge no." />
            <asp:BoundField DataField="BadgeName" SortExpression="BadgeName" HeaderText="Name" />
            <asp:BoundField DataField="Dept" SortExpression="Dept" HeaderText="Department" />
            <asp:BoundField DataField="Section" SortExpression="Section" HeaderText="Section" />
            <asp:BoundField DataField="Issued_Date" SortExpression="Issued" HeaderText="Issued" />
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="hidHTML" runat="server" />
</asp:Content>
