// Replaces the OneDrive part of Microsoft Graph for QuasaNo: the drive (/me/drive), upload sessions that take a
// file in chunks by Content-Range, items, a folder's children, and downloads of an item's content by byte range,
// kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GraphReplacement
{
    public partial class GraphServer
    {
        class Session
        {
            public string Path;
            public MemoryStream Data = new MemoryStream();
        }

        // The drive's size; what its files don't use is reported as remaining.
        const long DriveQuota = 5L << 30;
        readonly string driveId = NewId();
        readonly List<JObject> items = new List<JObject>();
        readonly Dictionary<string, byte[]> itemContent = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly HashSet<string> driveFolders = new HashSet<string>();

        // path is what follows /v1.0/me/drive.
        Answer Drive(string method, string path, HttpListenerRequest q)
        {
            if (path == "" && method == "GET")
            {
                long used = items.Sum(i => (long)i["size"]);
                return Json(200, new JObject { ["id"] = driveId, ["driveType"] = "personal",
                    ["owner"] = new JObject { ["user"] = new JObject { ["displayName"] = User["displayName"], ["id"] = User["id"] } },
                    ["quota"] = new JObject { ["deleted"] = 0, ["remaining"] = DriveQuota - used, ["state"] = "normal", ["total"] = DriveQuota, ["used"] = used } });
            }
            Match m = Regex.Match(path, @"^/root:/(.+):/(createUploadSession|children)$");
            if (m.Success && method == "POST" && m.Groups[2].Value == "createUploadSession")
            {
                string id = NewId();
                sessions[id] = new Session { Path = m.Groups[1].Value.Trim('/') };
                return Json(200, new JObject { ["uploadUrl"] = root + "/upload/" + id });
            }
            if (m.Success && method == "GET" && m.Groups[2].Value == "children")
            {
                string folder = m.Groups[1].Value.Trim('/');
                if (!driveFolders.Contains(folder)) return Error(404, "itemNotFound", "Item does not exist");
                return Json(200, new JObject { ["value"] = new JArray(items.Where(i => FolderOf(i) == folder)) });
            }
            m = Regex.Match(path, @"^/items/([^/]+)$");
            JObject item = m.Success ? items.Find(i => (string)i["id"] == m.Groups[1].Value) : null;
            if (m.Success && item == null) return Error(404, "itemNotFound", "Item does not exist");
            if (item != null && method == "GET") return Json(200, item);
            if (item != null && method == "DELETE")
            {
                items.Remove(item);
                itemContent.Remove((string)item["id"]);
                return new Answer { Status = 204 };
            }
            return Error(400, "invalidRequest", "Unsupported request: " + method + " /v1.0/me/drive" + path);
        }

        // Each chunk must start where the last one ended; the last one stores the file and answers with its item.
        Answer Upload(string method, string id, HttpListenerRequest q)
        {
            Session session;
            if (!sessions.TryGetValue(id, out session)) return Error(404, "itemNotFound", "The upload session was not found.");
            if (method == "DELETE")
            {
                sessions.Remove(id);
                return new Answer { Status = 204 };
            }
            Match range = Regex.Match(q.Headers["Content-Range"] ?? "", @"^bytes (\d+)-(\d+)/(\d+)$");
            byte[] chunk = Read(q);
            if (method != "PUT" || !range.Success || long.Parse(range.Groups[1].Value) != session.Data.Length
                || long.Parse(range.Groups[2].Value) - long.Parse(range.Groups[1].Value) + 1 != chunk.Length)
                return Error(416, "invalidRange", "Expected the range starting at " + session.Data.Length);
            session.Data.Write(chunk, 0, chunk.Length);
            if (session.Data.Length < long.Parse(range.Groups[3].Value))
                return new Answer { Status = 202 };
            sessions.Remove(id);
            return Json(201, Store(session.Path, session.Data.ToArray()));
        }

        // A file stored again at the same path keeps its item and id.
        JObject Store(string path, byte[] data)
        {
            int slash = path.LastIndexOf('/');
            string folder = slash < 0 ? "" : path.Substring(0, slash), name = path.Substring(slash + 1), now = Now();
            JObject item = items.Find(i => FolderOf(i) == folder && (string)i["name"] == name);
            if (item == null)
            {
                string id = NewId();
                item = new JObject { ["id"] = id, ["name"] = name, ["createdDateTime"] = now, ["webUrl"] = root + "/files/" + path,
                    ["parentReference"] = new JObject { ["driveId"] = driveId, ["path"] = "/drive/root:" + (folder == "" ? "" : "/" + folder) },
                    ["@microsoft.graph.downloadUrl"] = root + "/download/" + id };
                items.Add(item);
            }
            string type;
            MimeTypes.TryGetValue(Path.GetExtension(name).ToLowerInvariant(), out type);
            item["lastModifiedDateTime"] = now;
            item["size"] = data.LongLength;
            item["file"] = new JObject { ["mimeType"] = type ?? "application/octet-stream",
                ["hashes"] = new JObject { ["sha1Hash"] = BitConverter.ToString(SHA1.Create().ComputeHash(data)).Replace("-", "") } };
            itemContent[(string)item["id"]] = data;
            driveFolders.Add(folder);
            return item;
        }

        static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".jpg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" }, { ".bmp", "image/bmp" }
        };

        // The folder of an item, as a path from the drive's root ("" for the root itself).
        static string FolderOf(JObject item)
        {
            return ((string)item["parentReference"]["path"]).Substring("/drive/root:".Length).TrimStart('/');
        }

        // The whole content, or the byte range asked for ("Range: bytes=a-b", both ends included).
        Answer Download(string id, HttpListenerRequest q)
        {
            byte[] data;
            if (!itemContent.TryGetValue(id, out data)) return Error(404, "itemNotFound", "Item does not exist");
            Match range = Regex.Match(q.Headers["Range"] ?? "", @"^bytes=(\d+)-(\d*)$");
            if (!range.Success) return Bytes(200, data, "application/octet-stream");
            long from = long.Parse(range.Groups[1].Value), to = range.Groups[2].Value == "" ? data.Length - 1 : Math.Min(long.Parse(range.Groups[2].Value), data.Length - 1);
            if (from >= data.Length) return new Answer { Status = 416, Range = "bytes */" + data.Length };
            return new Answer { Status = 206, Body = data.Skip((int)from).Take((int)(to - from + 1)).ToArray(), Type = "application/octet-stream",
                Range = "bytes " + from + "-" + to + "/" + data.Length };
        }
    }
}
