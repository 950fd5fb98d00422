// Stand-in for the activation service that TempTCMSv2Service.TCMSv2Service calls (a licence
// server). A small SOAP service, served by the viewer's own host at web/ActivationService.asmx,
// whose URL web.config gives (TempTCMSv2Service_TCMSv2Service; the start command points it at
// this machine's port). It answers IsAlive and always refuses: it makes no activation key and
// sends nothing.
using System.Web.Services;

namespace ActivationStandIn
{
    [WebService(Namespace = "http://tempuri.org/", Name = "TCMSv2Service")]
    public class ActivationService : WebService
    {
        [WebMethod]
        public string IsAlive()
        {
            return "alive";
        }

        [WebMethod]
        public string GetActivationKey(string product, string pid, string sn, string user, string company, string email)
        {
            return string.Empty;
        }

        [WebMethod]
        public bool SendActivationKey(string product, string pid, string sn, string user, string company, string email)
        {
            return false;
        }
    }
}
