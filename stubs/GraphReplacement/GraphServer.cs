// Replaces Microsoft Graph (graph.microsoft.com) for QuasaNo: the calls MicrosoftGraphRestAPI makes to /me and
// its photo, to contact folders and to contacts with their photos and open extensions, answered on this machine from
// state kept in memory. The drive is in Drive.cs, the stand-in of the sign-in service in SignIn.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GraphReplacement
{
    public partial class GraphServer
    {
        class Answer
        {
            public int Status;
            public byte[] Body = new byte[0];
            public string Type;
            public string Range;
        }

        class StoredContact
        {
            public JObject Contact;
            public byte[] Photo;
            public string PhotoType;
            public Dictionary<string, JObject> Extensions = new Dictionary<string, JObject>();
        }

        static readonly string[] ReadOnlyKeys = { "id", "createdDateTime", "lastModifiedDateTime", "changeKey", "parentFolderId" };

        readonly HttpListener listener = new HttpListener();
        readonly string root;
        readonly HashSet<string> accessTokens = new HashSet<string>();
        readonly string defaultFolderId = NewId();
        readonly List<JObject> folders = new List<JObject>();
        readonly List<StoredContact> contacts = new List<StoredContact>();

        /// <summary>Entries per page of a list without $top; the rest is reached through @odata.nextLink.</summary>
        public int PageSize = 10;
        /// <summary>The signed-in user's profile (/me) and photo.</summary>
        public readonly JObject User;
        public byte[] UserPhoto;

        /// <param name="root">The address root to serve, e.g. http://127.0.0.1:47311</param>
        public GraphServer(string root, string userPrincipalName)
        {
            this.root = root.TrimEnd('/');
            User = new JObject { ["id"] = NewId(), ["userPrincipalName"] = userPrincipalName, ["mail"] = userPrincipalName,
                ["displayName"] = userPrincipalName.Split('@')[0], ["businessPhones"] = new JArray() };
            listener.Prefixes.Add(this.root + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        // One request at a time, so the state needs no locks.
        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); }
                catch (Exception) { return; }
                Answer a;
                try { a = Handle(c.Request); }
                catch (JsonException e) { a = Error(400, "BadRequest", e.Message); }
                catch (Exception e) { a = Error(500, "generalException", e.Message); }
                try
                {
                    c.Response.StatusCode = a.Status;
                    if (a.Type != null) c.Response.ContentType = a.Type;
                    if (a.Range != null) c.Response.AddHeader("Content-Range", a.Range);
                    c.Response.ContentLength64 = a.Body.Length;
                    c.Response.OutputStream.Write(a.Body, 0, a.Body.Length);
                    c.Response.Close();
                }
                catch (Exception) { }
            }
        }

        Answer Handle(HttpListenerRequest q)
        {
            string path = Uri.UnescapeDataString(q.Url.AbsolutePath), method = q.HttpMethod;
            if (path.StartsWith("/common/oauth2/v2.0/")) return SignIn(method, path.Substring(20), q);
            // Upload and download addresses are handed out by this server and carry their own authority.
            if (path.StartsWith("/upload/")) return Upload(method, path.Substring(8), q);
            if (path.StartsWith("/download/") && method == "GET") return Download(path.Substring(10), q);
            string auth = q.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !accessTokens.Contains(auth.Substring(7))) return Error(401, "InvalidAuthenticationToken", "Access token is empty or invalid.");
            if (path == "/v1.0/me" && method == "GET") return Json(200, User);
            if (path == "/beta/me/photo/$value" && method == "GET") return UserPhoto == null ? Error(404, "ImageNotFound", "The photo wasn't found.") : Bytes(200, UserPhoto, "image/jpeg");
            if (path.StartsWith("/v1.0/me/drive")) return Drive(method, path.Substring(14), q);
            Match m = Regex.Match(path, @"^/v1\.0/me/contactFolders(?:/([^/]+)(/childFolders)?)?$", RegexOptions.IgnoreCase);
            if (m.Success) return Folders(method, m.Groups[1].Value, m.Groups[2].Success, q);
            m = Regex.Match(path, @"^/v1\.0/me(?:/contactFolders/([^/]+))?/contacts(?:/([^/]+)(?:/(photo/\$value|extensions)(?:/([^/]+))?)?)?/?$", RegexOptions.IgnoreCase);
            if (m.Success) return Contacts(method, m.Groups[1].Success ? m.Groups[1].Value : null, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value, q);
            return Error(400, "BadRequest", "Unsupported request: " + method + " " + path);
        }

        Answer Folders(string method, string id, bool childFolders, HttpListenerRequest q)
        {
            JObject folder = folders.Find(f => (string)f["id"] == id);
            if (id != "" && folder == null) return NotFound();
            if (method == "GET") return id == "" ? Page(folders.Where(f => (string)f["parentFolderId"] == defaultFolderId), q) : Json(200, folder);
            JObject body = method == "DELETE" ? null : Body(q);
            if (method == "POST" && (id == "" || childFolders))
            {
                if (string.IsNullOrEmpty((string)body["displayName"])) return Error(400, "ErrorInvalidRequest", "displayName is required.");
                folder = new JObject { ["id"] = NewId(), ["displayName"] = body["displayName"], ["parentFolderId"] = id == "" ? defaultFolderId : id };
                folders.Add(folder);
                return Json(201, folder);
            }
            if (method == "PATCH" && !childFolders)
            {
                string parent = (string)body["parentFolderId"];
                if (!string.IsNullOrEmpty(parent) && parent != defaultFolderId && folders.Find(f => (string)f["id"] == parent) == null) return NotFound();
                if (!string.IsNullOrEmpty(parent)) folder["parentFolderId"] = parent;
                if (body["displayName"] != null && body["displayName"].Type == JTokenType.String) folder["displayName"] = body["displayName"];
                return Json(200, folder);
            }
            if (method == "DELETE" && !childFolders)
            {
                DeleteFolder(id);
                return new Answer { Status = 204 };
            }
            return Error(405, "ErrorInvalidRequest", "Method not allowed.");
        }

        // A folder goes with its contacts and its child folders.
        void DeleteFolder(string id)
        {
            folders.RemoveAll(f => (string)f["id"] == id);
            contacts.RemoveAll(s => (string)s.Contact["parentFolderId"] == id);
            foreach (JObject child in folders.Where(f => (string)f["parentFolderId"] == id).ToList()) DeleteFolder((string)child["id"]);
        }

        Answer Contacts(string method, string folderId, string id, string part, string extensionName, HttpListenerRequest q)
        {
            bool inFolder = folderId != null;
            if (inFolder && folders.Find(f => (string)f["id"] == folderId) == null) return NotFound();
            folderId = folderId ?? defaultFolderId;
            if (id == "")
            {
                if (method == "GET") return Page(contacts.Select(s => s.Contact).Where(c => (string)c["parentFolderId"] == folderId), q);
                if (method != "POST") return Error(405, "ErrorInvalidRequest", "Method not allowed.");
                JObject added = new JObject { ["id"] = NewId(), ["createdDateTime"] = Now(), ["parentFolderId"] = folderId };
                Write(added, Body(q));
                contacts.Add(new StoredContact { Contact = added });
                return Json(201, added);
            }
            StoredContact stored = contacts.Find(s => (string)s.Contact["id"] == id);
            if (stored == null || (inFolder && (string)stored.Contact["parentFolderId"] != folderId)) return NotFound();
            if (part == "" && method == "GET") return Json(200, Select(stored.Contact, q));
            if (part == "" && method == "PATCH")
            {
                Write(stored.Contact, Body(q));
                return Json(200, stored.Contact);
            }
            if (part == "" && method == "DELETE")
            {
                contacts.Remove(stored);
                return new Answer { Status = 204 };
            }
            if (part.StartsWith("photo") && method == "PUT")
            {
                stored.Photo = Read(q);
                stored.PhotoType = q.ContentType ?? "image/jpeg";
                return new Answer { Status = 200 };
            }
            if (part.StartsWith("photo") && method == "GET") return stored.Photo == null ? NotFound() : Bytes(200, stored.Photo, stored.PhotoType);
            if (part == "extensions" && extensionName == "" && method == "POST")
            {
                // A second extension of the same name takes the place of the first.
                JObject extension = Body(q);
                string name = (string)extension["extensionName"];
                if (string.IsNullOrEmpty(name)) return Error(400, "ErrorInvalidRequest", "extensionName is required.");
                extension["id"] = "Microsoft.OutlookServices.OpenTypeExtension." + name;
                stored.Extensions[name] = extension;
                return Json(201, extension);
            }
            JObject found = null;
            if (part == "extensions" && !stored.Extensions.TryGetValue(extensionName, out found)) return NotFound();
            if (part == "extensions" && method == "GET") return Json(200, found);
            if (part == "extensions" && method == "DELETE" && stored.Extensions.Remove(extensionName)) return new Answer { Status = 204 };
            return Error(405, "ErrorInvalidRequest", "Method not allowed.");
        }

        // Takes the writable properties of a contact from a request body; a birthday is kept as a UTC date-time.
        void Write(JObject contact, JObject body)
        {
            foreach (JProperty p in body.Properties().Where(p => !ReadOnlyKeys.Contains(p.Name)))
                contact[p.Name] = p.Value;
            string birthday = (string)body["birthday"];
            if (!string.IsNullOrEmpty(birthday))
                contact["birthday"] = DateTime.ParseExact(birthday.Substring(0, 10), "yyyy-MM-dd", null).ToString("yyyy-MM-dd'T'00:00:00'Z'");
            contact["lastModifiedDateTime"] = Now();
            contact["changeKey"] = NewId();
        }

        // One page of a list, after $orderby ("name" or "name desc"); @odata.nextLink leads to the next one.
        Answer Page(IEnumerable<JObject> all, HttpListenerRequest q)
        {
            string[] orderBy = (q.QueryString["$orderby"] ?? "").Split(' ');
            if (orderBy[0] != "")
                all = orderBy.Length > 1 && orderBy[1] == "desc"
                    ? all.OrderByDescending(e => (string)e[orderBy[0]], StringComparer.OrdinalIgnoreCase)
                    : all.OrderBy(e => (string)e[orderBy[0]], StringComparer.OrdinalIgnoreCase);
            List<JObject> list = all.ToList();
            int skip = int.Parse(q.QueryString["$skip"] ?? "0"), top = int.Parse(q.QueryString["$top"] ?? PageSize.ToString());
            JObject page = new JObject { ["value"] = new JArray(list.Skip(skip).Take(top).Select(e => Select(e, q))) };
            if (skip + top < list.Count)
            {
                string query = string.Join("&", q.QueryString.AllKeys.Where(k => k != "$skip").Select(k => k + "=" + Uri.EscapeDataString(q.QueryString[k])));
                page["@odata.nextLink"] = root + q.Url.AbsolutePath + "?" + query + (query == "" ? "" : "&") + "$skip=" + (skip + top);
            }
            return Json(200, page);
        }

        // $select keeps the named properties and the id.
        static JObject Select(JObject entity, HttpListenerRequest q)
        {
            string select = q.QueryString["$select"];
            if (string.IsNullOrEmpty(select)) return entity;
            JObject part = new JObject { ["id"] = entity["id"] };
            foreach (string name in select.Split(','))
                if (entity[name] != null) part[name] = entity[name];
            return part;
        }

        static byte[] Read(HttpListenerRequest q)
        {
            MemoryStream data = new MemoryStream();
            q.InputStream.CopyTo(data);
            return data.ToArray();
        }

        static JObject Body(HttpListenerRequest q)
        {
            return JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(Read(q)), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        static Answer Json(int status, JToken body)
        {
            return new Answer { Status = status, Body = Encoding.UTF8.GetBytes(body.ToString(Formatting.None)), Type = "application/json" };
        }

        static Answer Bytes(int status, byte[] body, string type)
        {
            return new Answer { Status = status, Body = body, Type = type };
        }

        static Answer Error(int status, string code, string message)
        {
            return Json(status, new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } });
        }

        static Answer NotFound()
        {
            return Error(404, "ErrorItemNotFound", "The specified object was not found in the store.");
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }
    }
}
