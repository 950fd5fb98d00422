<%@ Page Language="C#" Inherits="Test" %>
<!DOCTYPE html>
<html>
<head><title>Test</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="Button1" runat="server" Text="Counter" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="Encodings" OnClick="Button2_Click" />
        <asp:Button ID="Button3" runat="server" Text="UTF-8" OnClick="Button3_Click" />
    </form>
</body>
</html>
