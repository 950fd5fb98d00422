using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A web request outside a web server, so the shared classes find their application folder. Marked
/// as a hosted application, the folder's web.config gives the program's settings: it points the
/// activation service client at the started viewer.
/// </summary>
static class AppRequest
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "tcmsv2-unit");

    /// <summary>
    /// The started viewer.
    /// </summary>
    public static readonly string Root = Environment.GetEnvironmentVariable("TCMSV2_URL") ?? "http://127.0.0.1:8090";

    static AppRequest()
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Path.Combine(Dir, "web.config"), "<configuration><appSettings><add key=\"TempTCMSv2Service_TCMSv2Service\" value=\""
            + Root + "/ActivationService.asmx\" /></appSettings></configuration>");
    }

    public static void Start()
    {
        AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        AppDomain.CurrentDomain.SetData(".appPath", Dir + "/");
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext.Current = new HttpContext(new SimpleWorkerRequest("x.aspx", "", new StringWriter()));
    }
}
