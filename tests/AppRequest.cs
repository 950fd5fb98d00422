using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A web request outside a web server, so the shared classes find their application folder.
/// </summary>
static class AppRequest
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "tcmsv2-unit");

    public static void Start()
    {
        Directory.CreateDirectory(Dir);
        AppDomain.CurrentDomain.SetData(".appPath", Dir + "/");
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext.Current = new HttpContext(new SimpleWorkerRequest("x.aspx", "", new StringWriter()));
    }
}
