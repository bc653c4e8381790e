// Stand-in for the Microsoft sign-in service (login.microsoftonline.com) for QuasaNo: its token call grants
// tokens for the authorization-code and refresh-token grants of any client, and its logoutsession call answers.
// There are no accounts, passwords or consent here; the access tokens it grants are the ones GraphServer accepts.
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GraphReplacement
{
    public partial class GraphServer
    {
        Answer SignIn(string method, string call, HttpListenerRequest q)
        {
            if (call == "logoutsession" && method == "GET") return new Answer { Status = 200 };
            if (call != "token" || method != "POST") return Error(404, "not_found", "Unsupported request: " + method + " " + call);
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(Read(q)));
            string grant = form["grant_type"] == "authorization_code" ? form["code"] : form["grant_type"] == "refresh_token" ? form["refresh_token"] : null;
            if (string.IsNullOrEmpty(form["client_id"]) || string.IsNullOrEmpty(grant))
                return Json(400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "The grant is missing or not supported." });
            string accessToken = NewId();
            accessTokens.Add(accessToken);
            return Json(200, new JObject { ["token_type"] = "Bearer", ["scope"] = form["scope"], ["expires_in"] = 3600, ["ext_expires_in"] = 3600,
                ["access_token"] = accessToken, ["refresh_token"] = NewId() });
        }
    }
}
