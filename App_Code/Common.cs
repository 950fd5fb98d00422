/*
 * Builds an HTML fragment for display by joining nine pieces, all taken from MellatroEncoder. Some
 * pieces are format strings filled with another encoder value through string.Format.
 */
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Summary description for Common
/// </summary>
public class Common
{
    public Common()
    {
    }
    /// <summary>
    /// Ritorna la label da visualizzare
    /// </summary>
    public string TimeoutHtml()
    {
        // The array order is the output order, so any piece added or moved changes where it
        // appears in the markup.
        string[] outHtml = new string[9];
        outHtml[0] = MellatroEncoder.mySpan();
        outHtml[1] = string.Format(MellatroEncoder.Id_Md_(), MellatroEncoder.Kennung___());
        outHtml[2] = MellatroEncoder.mySpanva();
        outHtml[3] = string.Format(MellatroEncoder.ColorFmIl___nTl(), MellatroEncoder.Forestgreen());
        outHtml[4] = MellatroEncoder.myStyleCpn_Ufeh_Kptr___Tef__Px__Sem___();
        outHtml[5] = string.Format(MellatroEncoder.fm18nTl(), MellatroEncoder.FmntNjls___());
        outHtml[6] = MellatroEncoder.Na();
        outHtml[7] = string.Format(MellatroEncoder.bKjonWcnLehantL___r(), MellatroEncoder.Blue());
        outHtml[8] = MellatroEncoder.mySpanva();
        return string.Concat(outHtml);
    }
}
