<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="aspx_Attendance" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblMain" runat="server" style="direction:ltr;">
        <tr>
            <td>
                <asp:TextBox ID="txtDescription" runat="server" ReadOnly="true" />
                <asp:DropDownList ID="ddlPeriod" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlDate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDate_SelectedIndexChanged" />
                <asp:Label ID="lblRowCount" runat="server" Text="Rows a page" />
                <asp:TextBox ID="txtRowCount" runat="server" Width="30px" AutoPostBack="true" OnTextChanged="txtRowCound_TextChanged" />
            </td>
        </tr>
        <tr>
            <td>
                <asp:CheckBox ID="chkLateIn" runat="server" Text="Late in" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <asp:CheckBox ID="chkEarlyOut" runat="server" Text="Early out" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <asp:CheckBox ID="chkExtended" runat="server" Text="Extended" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <asp:CheckBox ID="chkMissed" runat="server" Text="Missed" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <asp:CheckBox ID="chkOvertime" runat="server" Text="Overtime" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <span id="divDiffOT" runat="server"><asp:CheckBox ID="chkDiffOT" runat="server" Text="DiffOT" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" /></span>
                <span id="divSumHr" runat="server"><asp:CheckBox ID="chkSumHr" runat="server" Text="Sum hour" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" /></span>
                <asp:CheckBox ID="chkOnLeave" runat="server" Text="On leave" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
                <asp:CheckBox ID="chkAbsent" runat="server" Text="Absent" AutoPostBack="true" OnCheckedChanged="Tardy_CheckedChanged" />
            </td>
        </tr>
        <tr>
            <td>
                <asp:Label ID="lblPresent" runat="server" Text="Present" /> <asp:TextBox ID="txtPresent" runat="server" ReadOnly="true" Width="40px" />
                <asp:Label ID="lblAbsent" runat="server" Text="Absent" /> <asp:TextBox ID="txtAbsent" runat="server" ReadOnly="true" Width="40px" />
                <asp:Label ID="lblOnLeave" runat="server" Text="On leave" /> <asp:TextBox ID="txtOnLeave" runat="server" ReadOnly="true" Width="40px" />
                <asp:Label ID="lblWork" runat="server" Text="Work" /> <asp:TextBox ID="txtWork" runat="server" ReadOnly="true" Width="50px" />
                <asp:Label ID="lblOvertime" runat="server" Text="Overtime" /> <asp:TextBox ID="txtOvertime" runat="server" ReadOnly="true" Width="50px" />
                <span id="divTotalDiffOT" runat="server"><asp:Label ID="lblDiffOT" runat="server" Text="DiffOT" /> <asp:TextBox ID="txtDiffOT" runat="server" ReadOnly="true" Width="50px" /></span>
                <asp:Label ID="lblShort" runat="server" Text="Short" /> <asp:TextBox ID="txtShort" runat="server" ReadOnly="true" Width="50px" />
                <asp:Label ID="lblLate" runat="server" Text="Late" /> <asp:TextBox ID="txtLate" runat="server" ReadOnly="true" Width="50px" />
                <span id="divTotalSum" runat="server"><asp:Label ID="lblTotalHr" runat="server" Text="Sum hour" /> <asp:TextBox ID="txtTotalHr" runat="server" ReadOnly="true" Width="50px" />
                <asp:Label ID="lblTotalOT" runat="server" Text="Sum OT" /> <asp:TextBox ID="txtTotalOT" runat="server" ReadOnly="true" Width="50px" />
                <asp:Label ID="lblTotalShort" runat="server" Text="Sum short" /> <asp:TextBox ID="txtTotalShort" runat="server" ReadOnly="true" Width="50px" /></span>
            </td>
        </tr>
    </table>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="10"
        OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_PageIndexChanging">
        <Columns>
            <asp:TemplateField SortExpression="Attend_Date" HeaderText="Date">
                <ItemTemplate><asp:LinkButton ID="btnDate" runat="server" Text='<%# Eval("Attend_Date") %>' Enabled='<%# Convert.ToBoolean(Session["LinkDate"]) %>' OnClick="btnDate_Click" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField SortExpression="BadgeNo" HeaderText="Badge no.">
                <ItemTemplate><asp:LinkButton ID="btnUserID" runat="server" Text='<%# Eval("BadgeNo") %>' CommandArgument='<%# Eval("BadgeName") %>' OnClick="btnUserID_Click" /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Weekday" HeaderText="Day" />
            <asp:BoundField DataField="DayType" HeaderText="Day type" />
            <asp:BoundField DataField="In" HeaderText="In" />
            <asp:BoundField DataField="Break" HeaderText="Break" />
            <asp:BoundField DataField="Resume" HeaderText="Resume" />
            <asp:BoundField DataField="Out" HeaderText="Out" />
            <asp:BoundField DataField="Ot" HeaderText="OT" />
            <asp:BoundField DataField="Done" HeaderText="Done" />
            <asp:BoundField DataField="WorkHr" HeaderText="Work" />
            <asp:BoundField DataField="OtHr" HeaderText="Overtime" />
            <asp:BoundField DataField="DiffHr" HeaderText="DiffOT" />
            <asp:BoundField DataField="ShortHr" HeaderText="Short" />
            <asp:BoundField DataField="LateHr" HeaderText="Late" />
            <asp:BoundField DataField="TotalHr" HeaderText="Sum hour" />
            <asp:BoundField DataField="TotalOt" HeaderText="Sum OT" />
            <asp:BoundField DataField="TotalShort" HeaderText="Sum short" />
            <asp:BoundField DataField="LeaveType" HeaderText="Leave" />
            <asp:BoundField DataField="Remark" HeaderText="Remark" />
            <asp:TemplateField SortExpression="Remark" HeaderText="Remark">
                <ItemTemplate>
                    <asp:ImageButton ID="imgEdit" runat="server" ImageUrl="~/images/edit.gif" OnClientClick="return editRemark(this);" />
                    <asp:DropDownList ID="ddlRemark" runat="server" style="display:none" />
                    <asp:ImageButton ID="imgSave" runat="server" ImageUrl="~/images/save.gif" OnClientClick="return saveRemark(this);" style="display:none" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrException" runat="server" />
    <asp:HiddenField ID="hidHTML" runat="server" />
    <asp:HiddenField ID="hidSave" runat="server" />
    <asp:HiddenField ID="hidRemark" runat="server" />
    <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" style="display:none" />
</asp:Content>
