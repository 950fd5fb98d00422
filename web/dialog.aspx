<%@ Page Language="C#" Inherits="dialog" EnableViewState="false" %>
<!DOCTYPE html>
<html>
<head><title>Session</title></head>
<body style="margin:0; background:#1F3F6F">
    <form id="form1" runat="server">
        <asp:HiddenField ID="src" runat="server" />
    </form>
    <script type="text/javascript">document.write(document.getElementById('<%= src.ClientID %>').value);</script>
</body>
</html>
