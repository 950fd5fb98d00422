/*
 * Round-trips forms-authentication tickets through Authentication. SignIn builds a cookie with
 * AuthenticateCookie, decrypts it and makes its identity the current user. The methods under test
 * then either read that ticket into static fields or write a new cookie to the response, which
 * ResponseTicket decrypts. The ticket name carries seven pipe-separated fields and the user data
 * the roles.
 */
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using Xunit;

public class AuthenticationTests
{
    static FormsAuthenticationTicket SignIn(string name, string roles)
    {
        AppRequest.Start();
        FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(new Authentication().AuthenticateCookie(name, roles).Value);
        HttpContext.Current.User = new GenericPrincipal(new FormsIdentity(ticket), new string[0]);
        return ticket;
    }

    static FormsAuthenticationTicket ResponseTicket()
    {
        return FormsAuthentication.Decrypt(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
    }

    [Fact]
    public void CookieReadBackGivesTheSevenFieldsAndTheRoles()
    {
        // The fourth field is a non-empty password, so NeedPassword reads true.
        SignIn("12|Ann Lee|Sales|x|Pet?|Rex|VFP", "User|Admin");

        new Authentication().AuthenticateRequest();

        Assert.Equal(new object[] { "12", "Ann Lee", "Sales", true, "Pet?", "Rex", "VFP" },
            new object[] { Authentication.UserName, Authentication.LongName, Authentication.Email, Authentication.NeedPassword,
                           Authentication.Question, Authentication.Answer, Authentication.DataName });
        Assert.True(HttpContext.Current.User.IsInRole("Admin"));
        Assert.True(HttpContext.Current.User.IsInRole("User"));
        Assert.False(HttpContext.Current.User.IsInRole("Dept"));
    }

    [Fact]
    public void PassedEmptiesThePasswordFieldAndDropsTheEmployeeRole()
    {
        SignIn("12|Ann|mail|pw|q|a|d", "Employee|Admin");

        new Authentication().AuthenticatePassed();

        FormsAuthenticationTicket ticket = ResponseTicket();
        // The password field is emptied and a pipe is appended; of the roles only Admin stays,
        // also followed by a pipe.
        Assert.Equal("12|Ann|mail||q|a|d|", ticket.Name);
        Assert.Equal("Admin|", ticket.UserData);
    }

    [Fact]
    public void ChangedReplacesEmailQuestionAndAnswerOnly()
    {
        SignIn("12|Ann|old@x|pw|q|a|d", "User");

        new Authentication().AuthenticateChanged("new@x", "q2", "a2");

        FormsAuthenticationTicket ticket = ResponseTicket();
        // Only email, question and answer change; the roles User come back with no added pipe.
        Assert.Equal("12|Ann|new@x|pw|q2|a2|d|", ticket.Name);
        Assert.Equal("User", ticket.UserData);

        SignIn(ticket.Name, "User");
        // Values holding pipes and a percent sign go through a second sign-in and must read back
        // unchanged, with DataName kept.
        new Authentication().AuthenticateChanged("a|b@x", "50%|more?", "a2");
        SignIn(ResponseTicket().Name, "User");
        new Authentication().AuthenticateRequest();

        Assert.Equal(new[] { "a|b@x", "50%|more?", "a2", "d" },
            new[] { Authentication.Email, Authentication.Question, Authentication.Answer, Authentication.DataName });
    }
}
