/*
 * Supplies fixed strings through static methods that keep no state, so they can be called in any
 * order and each returns the same text for the same input. Only mySignOut consults configuration,
 * and only Asterisco depends on its argument.
 */
using System.Web.Security;

/// <summary>
/// The program's hidden strings. Their text is not given here: each accessor returns its own name,
/// except the three whose values the visible code fixes. Separatore is the separator that
/// AuthenticateRequest splits on, mySignOut is the forms login page that sign-out lands on, and
/// Asterisco hands its argument back.
/// </summary>
public static class MellatroEncoder
{
    /// <summary>
    /// The one-character literal is returned on every call. Changing it changes where
    /// AuthenticateRequest cuts its values, so text joined with the old separator would no longer
    /// split into the same parts.
    /// </summary>
    public static string Separatore() { return "|"; }

    /// <summary>
    /// The name argument is ignored. The result is the loginUrl set on the forms element in
    /// web.config, or login.aspx when none is set, so calls with different names return the same
    /// URL.
    /// </summary>
    public static string mySignOut(string name) { return FormsAuthentication.LoginUrl; }

    /// <summary>
    /// No character is replaced or masked: a null argument comes back null, and any other text
    /// comes back exactly as given.
    /// </summary>
    public static string Asterisco(string text) { return text; }

    /// <summary>
    /// nameof is fixed at compile time, so this returns "Activation". Renaming this or any accessor
    /// below also changes the text it returns.
    /// </summary>
    public static string Activation() { return nameof(Activation); }
    public static string AsychongfashuscjerorcabLawa() { return nameof(AsychongfashuscjerorcabLawa); }
    public static string Blue() { return nameof(Blue); }
    public static string CjerP_WcnDKP_U() { return nameof(CjerP_WcnDKP_U); }
    public static string CjerP_WcnRTKT_U() { return nameof(CjerP_WcnRTKT_U); }
    public static string Cjer_Kgyr_Dlif_Md_() { return nameof(Cjer_Kgyr_Dlif_Md_); }
    public static string Cjer_Kwcn() { return nameof(Cjer_Kwcn); }
    public static string Cjer_Ufdh____() { return nameof(Cjer_Ufdh____); }
    public static string Cjerorcabs() { return nameof(Cjerorcabs); }
    public static string ColorFmIl___nTl() { return nameof(ColorFmIl___nTl); }
    public static string Deffice() { return nameof(Deffice); }
    public static string EmployeeLevel() { return nameof(EmployeeLevel); }
    /// <summary>
    /// The trailing underscores are part of the identifier, so the returned text keeps them:
    /// "FmntNjls___".
    /// </summary>
    public static string FmntNjls___() { return nameof(FmntNjls___); }
    public static string Forestgreen() { return nameof(Forestgreen); }
    public static string Frsp_Ngif_Tcn____() { return nameof(Frsp_Ngif_Tcn____); }
    public static string Hcmd() { return nameof(Hcmd); }
    public static string Height_Hcmdh_____() { return nameof(Height_Hcmdh_____); }
    public static string Height_JwcnTmf___() { return nameof(Height_JwcnTmf___); }
    public static string Hjer_KbudEnd() { return nameof(Hjer_KbudEnd); }
    public static string Hjer_KbudTaif() { return nameof(Hjer_KbudTaif); }
    public static string Hod() { return nameof(Hod); }
    public static string Id_Md_() { return nameof(Id_Md_); }
    public static string Info() { return nameof(Info); }
    public static string Kennung___() { return nameof(Kennung___); }
    public static string Key() { return nameof(Key); }
    public static string Lock() { return nameof(Lock); }
    public static string Map() { return nameof(Map); }
    public static string Na() { return nameof(Na); }
    public static string Nid() { return nameof(Nid); }
    public static string NjOndhas_Qfcn____R_nctdes_Jc_lewa() { return nameof(NjOndhas_Qfcn____R_nctdes_Jc_lewa); }
    public static string Onchange() { return nameof(Onchange); }
    public static string Read() { return nameof(Read); }
    public static string Reserve() { return nameof(Reserve); }
    public static string RushiSend() { return nameof(RushiSend); }
    public static string Sjuflke() { return nameof(Sjuflke); }
    public static string Supervisor() { return nameof(Supervisor); }
    public static string Teqdicg____() { return nameof(Teqdicg____); }
    public static string Ufficio() { return nameof(Ufficio); }
    public static string Unlock() { return nameof(Unlock); }
    /// <summary>
    /// nameof keeps the identifier's case, so this result starts with a lowercase b.
    /// </summary>
    public static string bKjonWcnLehantL___r() { return nameof(bKjonWcnLehantL___r); }
    public static string fm18nTl() { return nameof(fm18nTl); }
    public static string mySpan() { return nameof(mySpan); }
    public static string mySpanva() { return nameof(mySpanva); }
    /// <summary>
    /// The whole identifier, underscores included, is the returned text; nothing is shortened or
    /// trimmed.
    /// </summary>
    public static string myStyleCpn_Ufeh_Kptr___Tef__Px__Sem___() { return nameof(myStyleCpn_Ufeh_Kptr___Tef__Px__Sem___); }
}
