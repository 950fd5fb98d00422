/*
 * Keeps the signed-in user's details for the current request, issues forms-authentication cookies,
 * and checks fingerprints through the native Match.dll. The ticket name packs user fields
 * separated by '|', and the ticket user data holds the roles. AuthenticateRequest unpacks both on
 * each request into HttpContext.Items and a GenericPrincipal, so it must run before any of the
 * static properties are read. AuthenticatePassed and AuthenticateChanged read the current ticket,
 * rebuild its name or roles, and pass them to AuthenticateCookie, which adds a replacement cookie
 * to the response. AuthenticateVerify first validates the registered template and then scores the
 * match.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Runtime.InteropServices;
using System.IO.Ports;

/// <summary>
/// Summary description for Authentication
/// </summary>
public class Authentication
{
    /// <summary>
    /// Field 0 of the ticket name. It is an empty string until AuthenticateRequest has set it in
    /// this request, or when there is no HttpContext.
    /// </summary>
    public static string UserName
    {
        get { return (string)GetRequestValue("Authentication.UserName", string.Empty); }
        set { SetRequestValue("Authentication.UserName", value); }
    }

    public static string LongName
    {
        get { return (string)GetRequestValue("Authentication.LongName", string.Empty); }
        set { SetRequestValue("Authentication.LongName", value); }
    }

    public static string Email
    {
        get { return (string)GetRequestValue("Authentication.Email", string.Empty); }
        set { SetRequestValue("Authentication.Email", value); }
    }

    /// <summary>
    /// True when field 3 of the ticket name is non-empty. AuthenticatePassed reissues the ticket
    /// with that field blank, which makes this false on later requests.
    /// </summary>
    public static bool NeedPassword
    {
        get { return (bool)GetRequestValue("Authentication.NeedPassword", false); }
        set { SetRequestValue("Authentication.NeedPassword", value); }
    }

    public static string Question
    {
        get { return (string)GetRequestValue("Authentication.Question", string.Empty); }
        set { SetRequestValue("Authentication.Question", value); }
    }

    public static string Answer
    {
        get { return (string)GetRequestValue("Authentication.Answer", string.Empty); }
        set { SetRequestValue("Authentication.Answer", value); }
    }

    public static string DataName
    {
        get { return (string)GetRequestValue("Authentication.DataName", string.Empty); }
        set { SetRequestValue("Authentication.DataName", value); }
    }

    /// <summary>
    /// Not filled by AuthenticateRequest. Authorisation.AuthoriseRequest writes it at the end of
    /// its checks, and the grid row handlers compare it with MellatroEncoder.Lock() and Read().
    /// </summary>
    public static string Rights
    {
        get { return (string)GetRequestValue("Authentication.Rights", string.Empty); }
        set { SetRequestValue("Authentication.Rights", value); }
    }

    /// <summary>
    /// HttpContext.Items lasts for one request only, so every value here has to be set again on
    /// each request. Without a current context or a stored key, this returns defaultValue. A key
    /// that was stored as null comes back as null, not as the default.
    /// </summary>
    private static object GetRequestValue(string key, object defaultValue)
    {
        HttpContext context = HttpContext.Current;
        if (context == null || !context.Items.Contains(key))
        {
            return defaultValue;
        }
        return context.Items[key];
    }

    /// <summary>
    /// Without a current context, for example on a thread outside a request, the value is dropped
    /// and the getter keeps returning the default.
    /// </summary>
    private static void SetRequestValue(string key, object value)
    {
        HttpContext context = HttpContext.Current;
        if (context != null)
        {
            context.Items[key] = value;
        }
    }

    #region Match Templates

    /// <summary>
    /// Process matching on finger situation
    /// </summary>
    /// <param name="verFinger">verificated finger</param>
    /// <param name="regFinger">register finger template</param>
    /// <returns>result on score</returns>
    [DllImport("Match.dll")]
    public static extern int process(string verFinger, string regFinger);

    /// <summary>
    /// Set 1:1 and 1:n thresholds
    /// </summary>
    /// <param name="AThreshold">1:n threshold</param>
    /// <param name="AOneToOneThreshold">1:1 Threshold</param>
    [DllImport("Match.dll")]
    public static extern void SetThreshold(int AThreshold, int AOneToOneThreshold);

    #endregion

    /// <summary>
    /// result = false warning
    /// </summary>
    public static int result = 0;

    //----------------------------------------------------------------
    public HttpCookie AuthenticateCookie(string UserInfo, string UserRole)
    {
        // The ticket version is 1 and the lifetime is 60 minutes from the moment the ticket is
        // issued.
        int TicketVersion = 1;
        int TimeOutMinutes = 60;

        DateTime IssueDate = DateTime.Now;
        DateTime ExpireDate = DateTime.Now.AddMinutes(TimeOutMinutes);
        // The ticket is not persistent and expires 60 minutes after issue, for example issued
        // 10:00, it expires 11:00. UserInfo is stored as the ticket name, so it must keep the
        // '|'-separated field order that AuthenticateRequest reads back.
        FormsAuthenticationTicket Ticket = new FormsAuthenticationTicket(
            TicketVersion, UserInfo, IssueDate, ExpireDate, false, UserRole, FormsAuthentication.FormsCookiePath);

        // FormsAuthentication.Encrypt uses the application's machine key settings, so only an
        // application with the same settings can read this ticket back.
        string encryptedTicket = FormsAuthentication.Encrypt(Ticket);

        // The cookie takes the configured forms cookie name, so the forms-authentication module
        // finds it on the next request. No Expires value is set, so the browser keeps it for the
        // session only.
        return new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);

    }

    /// <summary>
    /// Does anything only for an authenticated FormsIdentity. It replaces the principal with a
    /// GenericPrincipal whose roles come from the ticket user data, so the later IsInRole checks in
    /// Authorisation see those roles. It then copies fields 0 to 6 of the ticket name into the
    /// request properties. For example, the name "u1|Long|a%40b|x|Q|A|db" gives UserName "u1",
    /// Email "a@b", NeedPassword true and DataName "db".
    /// </summary>
    public void AuthenticateRequest()
    {

        if (HttpContext.Current.User != null)
        {
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                if (HttpContext.Current.User.Identity is FormsIdentity)
                {
                    FormsIdentity uIdentity = (FormsIdentity)HttpContext.Current.User.Identity;
                    FormsAuthenticationTicket formsTicket = uIdentity.Ticket;

                    // Each '|'-separated piece of the user data becomes one role. A trailing
                    // separator adds an empty role name.
                    string[] Role = formsTicket.UserData.Split('|');
                    HttpContext.Current.User = new System.Security.Principal.GenericPrincipal(uIdentity, Role);

                    // The name needs at least seven fields, or the indexing below throws
                    // IndexOutOfRangeException. Email, Question and Answer are unescaped to undo
                    // EscapeField.
                    string[] UserInfos = uIdentity.Name.Split('|');
                    UserName = UserInfos[0];
                    LongName = UserInfos[1];
                    Email = Uri.UnescapeDataString(UserInfos[2]);
                    NeedPassword = !UserInfos[3].Equals(string.Empty);
                    Question = Uri.UnescapeDataString(UserInfos[4]);
                    Answer = Uri.UnescapeDataString(UserInfos[5]);
                    DataName = UserInfos[6];
                }
            }

        }
    }

    /// <summary>
    /// Reissues the ticket with field 3 emptied and every role equal to
    /// MellatroEncoder.Asterisco("Employee") removed. All other fields and roles keep their order,
    /// and MellatroEncoder.Separatore() is appended after each. For example, the roles "A|E|B",
    /// where E is that value, become "A", "B", each followed by the separator.
    /// </summary>
    public void AuthenticatePassed()
    {
        if (HttpContext.Current.User.Identity is FormsIdentity)
        {
            FormsIdentity uIdentity = (FormsIdentity)HttpContext.Current.User.Identity;
            FormsAuthenticationTicket formsTicket = uIdentity.Ticket;

            string ticketName = string.Empty;
            string userRoles = string.Empty;

            string[] UserInfos = formsTicket.Name.Split('|');
            for (int iter = 0; iter < UserInfos.Length; iter++)
            {
                // Field 3 is written as empty, but its separator is kept, so fields 4 to 6 stay at
                // the same positions for AuthenticateRequest.
                ticketName = ticketName + (iter.Equals(3) ? string.Empty : UserInfos[iter]) + MellatroEncoder.Separatore();
            }

            string[] userData = formsTicket.UserData.Split('|');
            for (int iter = 0; iter < userData.Length; iter++)
            {
                if (!userData[iter].Equals(MellatroEncoder.Asterisco("Employee")))
                { userRoles = userRoles + userData[iter] + MellatroEncoder.Separatore(); }
            }

            // The new cookie takes effect on the next request. The principal for the current
            // request is left as it is.
            HttpContext.Current.Response.Cookies.Add(new Authentication().AuthenticateCookie(ticketName, userRoles));
        }
    }

    /// <summary>
    /// Rebuilds the ticket name with new values at positions 2 (email), 4 (question) and 5
    /// (answer). The roles are copied as they are. Like AuthenticatePassed, it needs a current
    /// user, and the change shows from the next request.
    /// </summary>
    public void AuthenticateChanged(string email, string question, string answer)
    {
        if (HttpContext.Current.User.Identity is FormsIdentity)
        {
            FormsIdentity uIdentity = (FormsIdentity)HttpContext.Current.User.Identity;
            FormsAuthenticationTicket formsTicket = uIdentity.Ticket;

            string ticketName = string.Empty;
            string userRoles = string.Empty;

            // Only the email, question and answer positions are replaced, with '%' and the
            // separator escaped so the fields keep their places; every other field is copied
            // unchanged.
            string[] UserInfos = formsTicket.Name.Split('|');
            for (int iter = 0; iter < UserInfos.Length; iter++)
            {
                switch (iter)
                {
                    case 2:
                        ticketName = ticketName + EscapeField(email) + MellatroEncoder.Separatore();
                        break;
                    case 4:
                        ticketName = ticketName + EscapeField(question) + MellatroEncoder.Separatore();
                        break;
                    case 5:
                        ticketName = ticketName + EscapeField(answer) + MellatroEncoder.Separatore();
                        break;
                    default:
                        ticketName = ticketName + UserInfos[iter] + MellatroEncoder.Separatore();
                        break;
                }
            }

            // The roles keep their original string exactly, with no separator appended.
            userRoles = formsTicket.UserData;

            HttpContext.Current.Response.Cookies.Add(new Authentication().AuthenticateCookie(ticketName, userRoles));
        }
    }

    /// <summary>
    /// Escapes '%' and the separator in a ticket field; AuthenticateRequest unescapes it with
    /// Uri.UnescapeDataString.
    /// </summary>
    private static string EscapeField(string value)
    {
        // '%' has to be replaced first. Otherwise the '%' inside "%7C" would become "%257C", which
        // decodes back to "%7C" instead of the separator. The value must not be null.
        return value.Replace("%", "%25").Replace(MellatroEncoder.Separatore(), "%7C");
    }

    /// <summary>
    /// Response.Redirect(string) ends the response, so no code after a call to this method runs in
    /// that request.
    /// </summary>
    public void AuthenticateSignOut()
    {
        FormsAuthentication.SignOut();
        HttpContext.Current.Response.Redirect(MellatroEncoder.mySignOut("SignOut"));
    }

    /// <summary>
    /// MellatroHelper.DesignHelper.GetFingerLocation() and regFinger are passed to
    /// valid_finger.Validation.getValidFinger, which fills locationName by ref. Only when it
    /// returns true are both thresholds set to 10 and the score computed. The score compares
    /// verFinger against locationName, not against regFinger.
    /// </summary>
    public bool AuthenticateVerify(string verFinger, string regFinger)
    {
        string locationName = string.Empty;
        int locationId = 0;
        if (valid_finger.Validation.getValidFinger(MellatroHelper.DesignHelper.GetFingerLocation(), regFinger, ref locationName, ref locationId))
        {
            // 1 one to one and 1 to n Threshold
            Authentication.SetThreshold(10, 10);

            // return result on threshold
            int result = Authentication.process(verFinger, locationName);

            // Any non-zero score from process counts as a match, and 0 counts as a failure.
            return !result.Equals(0);
        }
        else
        {
            return false;
        }
    }

}
