<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_AuditList" CodeBehind="AuditList.aspx.cs" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3><asp:Literal ID="ltrSelectAudit" runat="server" Text="Terminal audit log" /></h3>
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td><asp:Label ID="ClkID" runat="server" Text="Terminal" /> <asp:TextBox ID="txtClkID" runat="server" Width="40px" /></td>
            <td><asp:Label ID="lblUserID" runat="server" Text="Badge no." /> <asp:TextBox ID="txtUserID" runat="server" Width="60px" /></td>
            <td><asp:Label ID="Date" runat="server" Text="From" /> <asp:TextBox ID="txtFrom" runat="server" Width="80px" />
                <asp:ImageButton ID="imgFrom" runat="server" ImageUrl="~/images/calendar.gif" OnClientClick="return showCalendar(this, 'txtFrom');" /></td>
            <td><asp:Label ID="lblTo" runat="server" Text="To" /> <asp:TextBox ID="txtTo" runat="server" Width="80px" />
                <asp:ImageButton ID="imgTo" runat="server" ImageUrl="~/images/calendar.gif" OnClientClick="return showCalendar(this, 'txtTo');" /></td>
            <td><asp:Label ID="lblRefresh" runat="server" Text="Refresh (seconds)" /> <asp:TextBox ID="txtSecond" runat="server" Width="30px" />
                <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/images/refresh.gif" OnClick="btnRefresh_Click" /></td>
            <td><asp:Label ID="lblRowCount" runat="server" Text="Rows a page" />
                <asp:TextBox ID="txtRowCount" runat="server" Width="30px" AutoPostBack="true" OnTextChanged="txtRowCound_TextChanged" /></td>
            <td><asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td>
        </tr>
    </table>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="10" AllowPaging="true" AllowSorting="true"
        OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_PageIndexChanging" OnSorting="GridView1_Sorting">
        <Columns>
            <asp:BoundField DataField="No" SortExpression="No" HeaderText="No." />
            <asp:BoundField DataField="ClkID" SortExpression="ClkID" HeaderText="Terminal" />
            <asp:BoundField DataField="ClkDesc" HeaderText="Description" />
            <asp:BoundField DataField="BadgeNo" SortExpression="BadgeNo" HeaderText="Badge no." />
            <asp:BoundField DataField="BadgeName" HeaderText="Name" />
            <asp:BoundField DataField="DateTime" SortExpression="DateTime" HeaderText="Time" HtmlEncode="false" />
            <asp:TemplateField SortExpression="Activity" HeaderText="Activity">
                <ItemTemplate><asp:Label ID="lblActivity" runat="server" Text='<%# Eval("Activity") %>' /><asp:Label ID="lblRemark" runat="server" Text='<%# Eval("Remark") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Event" SortExpression="Event" HeaderText="Event" />
            <asp:BoundField DataField="Updated" SortExpression="Updated" HeaderText="Updated" HtmlEncode="false" />
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblEvent1" runat="server" Text="Door opened" Visible="false" />
    <asp:Label ID="lblEvent2" runat="server" Text="Door closed" Visible="false" />
    <asp:Label ID="lblEvent3" runat="server" Text="Alarm" Visible="false" />
    <asp:Label ID="lblEvent4" runat="server" Text="Enrolment" Visible="false" />
    <asp:Label ID="lblEvent5" runat="server" Text="Setting changed" Visible="false" />
    <asp:Label ID="errFormat" runat="server" Text="The date is not in the expected format." Visible="false" />
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="hidHTML" runat="server" />
    <script type="text/javascript">startRefresh('txtSecond', 'btnRefresh');</script>
</asp:Content>
