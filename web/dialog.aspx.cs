/*
 * Builds the markup for a session-expiry warning and places it in src. The markup's buttons call
 * functions that the parent window must define.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class dialog : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The click handler calls parent.clrTimeout when the button's id contains Continue after
        // its first character, as in btnContinue. It calls parent.Timeout otherwise, which is the
        // path taken by btnLogout.
        src.Value = @"
            <SCRIPT type='text/jscript'>
                function clickPopup(id){
                    if (id.id.indexOf('Continue')>0)
                        parent.clrTimeout();
                    else
                        parent.Timeout();
                }
            </SCRIPT>
            <BODY oncontextmenu='return false;' style='order:solid 1; overflow:hidden'>
            <div style='position:absolute; top:0; left:0; width:400px; height:200px; padding:10px; color:white; font-family:tahoma; font-size:13pt;filter:progid:DXImageTransform.Microsoft.Gradient()'>
            <table style='width:100%; font-family:Segoe UI; color:Red;'><tr><td align='center'><b>WARNING</b></td></tr></table>
            <hr size='1'><br>
            <table style='width:100%; font-family:Segoe UI; color:White'>
                <tr><td align='center'><b>Your session is going to be expired soon.</b></td></tr>
                <tr><td style='height:20px'></td></tr>
                <tr><td align='center'><input id='btnContinue' type='button' style='width:100px' value='Continue' onclick='clickPopup(this);' />&nbsp;<input id='btnLogout' type='button' style='width:100px' value='Logout' onclick='clickPopup(this);' /></td></tr>
            </table>
            </div>
            </BODY>";
    }
}
