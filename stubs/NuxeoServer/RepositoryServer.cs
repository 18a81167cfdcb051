// Stand-in for the Nuxeo repository server the client talks to: an HttpListener bound to 127.0.0.1
// that answers the REST, automation, upload, OAuth2 and (always refusing) licensing calls of the
// client under http://127.0.0.1:PORT/nuxeo/, computing every answer from its in-memory Repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NuxeoServer
{
    public class RepositoryServer
    {
        class HttpError : Exception
        {
            public readonly int Status;
            public HttpError(int status, string message) : base(message) { Status = status; }
        }

        class Call
        {
            public HttpListenerContext Context;
            public string Path, BaseUrl;
            public Dictionary<string, string> Query;
            public byte[] Body;
            public string Header(string name) => Context.Request.Headers[name];
            public JObject Json => Body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(Body));
            public List<string> Enrichers => Context.Request.Headers.AllKeys
                .Where(k => k.StartsWith("enrichers", StringComparison.OrdinalIgnoreCase))
                .SelectMany(k => Context.Request.Headers[k].Split(',')).Select(e => e.Trim()).ToList();
        }

        readonly string user, password, clientId;
        readonly Dictionary<string, DateTime> accessTokens = new Dictionary<string, DateTime>();
        readonly HashSet<string> refreshTokens = new HashSet<string>();
        readonly HashSet<string> codes = new HashSet<string>();
        readonly Dictionary<string, SortedDictionary<int, Blob>> batches = new Dictionary<string, SortedDictionary<int, Blob>>();
        HttpListener listener;

        public Repository Repository { get; }
        /// <summary>Largest page a listing returns, whatever page size is asked for.</summary>
        public int MaxPageSize { get; set; } = 1000;
        static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        public string BaseUrl { get; private set; }

        public RepositoryServer(string user, string password, string clientId)
        {
            this.user = user;
            this.password = password;
            this.clientId = clientId;
            Repository = new Repository(user);
        }

        public void Start(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/nuxeo";
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        /// <summary>Makes every access token handed out so far expire now.</summary>
        public void ExpireAccessTokens()
        {
            lock (Repository) foreach (var token in accessTokens.Keys.ToList()) accessTokens[token] = DateTime.UtcNow;
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath;
                if (!path.StartsWith("/nuxeo/")) throw new HttpError(404, "Not found: " + path);
                byte[] body;
                using (var memory = new MemoryStream()) { request.InputStream.CopyTo(memory); body = memory.ToArray(); }
                var call = new Call
                {
                    Context = context,
                    Path = path.Substring("/nuxeo/".Length),
                    BaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + "/nuxeo",
                    Query = ParseQuery(request.Url.Query),
                    Body = body,
                };
                object result;
                lock (Repository) result = Route(call);
                if (result is byte[] bytes) Write(response, 200, "application/octet-stream", bytes);
                else if (result is Tuple<int, string, byte[]> raw) Write(response, raw.Item1, raw.Item2, raw.Item3);
                else Write(response, 200, "application/json", Encoding.UTF8.GetBytes(((JToken)result).ToString(Formatting.None)));
            }
            catch (Exception e)
            {
                var status = e is HttpError h ? h.Status : e is JsonException || e is FormatException ? 400 : 500;
                if (status == 401) response.AddHeader("WWW-Authenticate", "Basic realm=\"Nuxeo\"");
                var error = new JObject { ["entity-type"] = "exception", ["status"] = status, ["message"] = e.Message };
                try { Write(response, status, "application/json", Encoding.UTF8.GetBytes(error.ToString(Formatting.None))); } catch (Exception) { }
            }
        }

        static void Write(HttpListenerResponse response, int status, string contentType, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                result[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : "";
            }
            return result;
        }

        static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

        static Tuple<int, string, byte[]> Html(int status, string html) => Tuple.Create(status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));

        // ------------------------------------------------------------------ routing

        object Route(Call call)
        {
            var method = call.Context.Request.HttpMethod;
            var path = call.Path;
            if (path == "oauth2/authorize") return Authorize(call);
            if (path == "oauth2/token" && method == "POST") return Token(call);
            Authenticate(call);
            Match m;
            if (path.StartsWith("api/v1/licensing/"))
                return Licensing(path.Substring("api/v1/licensing/".Length));
            if ((m = Regex.Match(path, "^api/v1/user/([^/]+)$")).Success && method == "GET")
                return UserJson(Uri.UnescapeDataString(m.Groups[1].Value));
            if ((m = Regex.Match(path, "^api/v1/id/([^/]+)/@blob/(.+)$")).Success && method == "GET")
                return BlobOf(Doc(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value));
            if ((m = Regex.Match(path, "^api/v1/id/([^/]+)$")).Success)
            {
                var doc = Doc(Uri.UnescapeDataString(m.Groups[1].Value));
                if (method == "GET") return Json(call, doc);
                if (method == "PUT") return Json(call, Update(call, doc, (JObject)call.Json["properties"]));
                if (method == "POST") return Json(call, CreateChild(call, doc, call.Json));
            }
            if ((m = Regex.Match(path, "^api/v1/path(/.*)$")).Success && method == "GET")
                return Json(call, Repository.ByPath(Uri.UnescapeDataString(m.Groups[1].Value)) ?? throw new HttpError(404, "No document at " + m.Groups[1].Value));
            if (path == "api/v1/query" && method == "GET")
                return Listing(call, Repository.Query(call.Query["query"], call.Context.Request.QueryString.GetValues("queryParams"), Q(call, "sortBy"), Q(call, "sortOrder")));
            if ((m = Regex.Match(path, "^api/v1/search/pp/([^/]+)/execute$")).Success && method == "GET")
                return Listing(call, PageProvider(call, m.Groups[1].Value));
            if (path.TrimEnd('/') == "api/v1/upload" && method == "POST")
                return NewBatch();
            if ((m = Regex.Match(path, "^api/v1/upload/([^/]+)/(\\d+)$")).Success && method == "POST")
                return Upload(call, m.Groups[1].Value, int.Parse(m.Groups[2].Value));
            if ((m = Regex.Match(path, "^api/v1/automation/([^/]+)$")).Success && method == "POST")
                return Operation(call, m.Groups[1].Value);
            // The page only shows the title and path of the document named after #!/browse,
            // whereas the Nuxeo Web UI is a full browsing and editing application.
            if (path == "ui/" || path == "ui")
                return Html(200, BrowserPage);
            if ((m = Regex.Match(path, "^wopi/edit/([^/]+)/(.+)$")).Success && method == "GET")
                return WopiPage(Doc(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value));
            throw new HttpError(404, "Not found: " + method + " " + path);
        }

        static string Q(Call call, string key) => call.Query.TryGetValue(key, out var value) ? value : null;

        Doc Doc(string reference) => Repository.Resolve(reference) ?? throw new HttpError(404, "Document not found: " + reference);

        JObject Json(Call call, Doc doc) => Repository.DocumentJson(doc, call.BaseUrl, call.Enrichers);

        // ------------------------------------------------------------------ authentication

        void Authenticate(Call call)
        {
            // Only Basic credentials of the single configured user and unexpired bearer tokens
            // from this server pass here, whereas Nuxeo also accepts other schemes, such as a
            // token in its X-Authentication-Token header.
            var header = call.Header("Authorization") ?? "";
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                if (credentials == user + ":" + password) return;
            }
            else if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                if (accessTokens.TryGetValue(header.Substring(7).Trim(), out var expiry) && expiry > DateTime.UtcNow) return;
            }
            throw new HttpError(401, "Authentication required");
        }

        /// <summary>The authorize page: signs the user in (basic credentials or the form) and sends the browser back to redirect_uri with a code.</summary>
        object Authorize(Call call)
        {
            var form = call.Context.Request.HttpMethod == "POST" ? ParseQuery(Encoding.UTF8.GetString(call.Body)) : new Dictionary<string, string>();
            var query = call.Query;
            if (Q(call, "response_type") != "code" || Q(call, "client_id") != clientId || string.IsNullOrEmpty(Q(call, "redirect_uri")))
                return Html(400, "<html><body><p>Invalid authorization request: unknown client or missing redirect_uri.</p></body></html>");
            var signedIn = form.TryGetValue("user_name", out var name) && form.TryGetValue("user_password", out var pw) && name == user && pw == password;
            if (!signedIn)
            {
                try { Authenticate(call); signedIn = (call.Header("Authorization") ?? "").StartsWith("Basic "); } catch (HttpError) { }
            }
            if (!signedIn)
            {
                var message = form.Count > 0 ? "<p>Wrong user name or password.</p>" : "";
                return Html(200, "<html><body><h1>Sign in</h1>" + message + "<form method=\"post\" action=\"authorize" + WebUtility.HtmlEncode(call.Context.Request.Url.Query) + "\">"
                    + "<input name=\"user_name\" placeholder=\"User\"/><input name=\"user_password\" type=\"password\" placeholder=\"Password\"/><button type=\"submit\">Sign in</button></form></body></html>");
            }
            var code = Guid.NewGuid().ToString("N");
            codes.Add(code);
            var location = query["redirect_uri"] + (query["redirect_uri"].Contains("?") ? "&" : "?") + "code=" + code
                           + (query.TryGetValue("state", out var state) ? "&state=" + Uri.EscapeDataString(state) : "");
            call.Context.Response.RedirectLocation = location;
            return Html(302, "<html><body><a href=\"" + WebUtility.HtmlEncode(location) + "\">Continue</a></body></html>");
        }

        /// <summary>The token endpoint: authorization_code and refresh_token grants, parameters in the query string.</summary>
        object Token(Call call)
        {
            // Parameters are read only from the query string, so values sent in a form-encoded
            // POST body are ignored and the call fails with invalid_client, whereas Nuxeo's token
            // endpoint also reads them from the request body.
            string Param(string key) => Q(call, key);
            if (Param("client_id") != clientId) throw new HttpError(400, "invalid_client");
            if (Param("grant_type") == "authorization_code")
            {
                if (Param("code") == null || !codes.Remove(Param("code"))) throw new HttpError(400, "invalid_grant: unknown or used code");
            }
            else if (Param("grant_type") == "refresh_token")
            {
                if (Param("refresh_token") == null || !refreshTokens.Remove(Param("refresh_token"))) throw new HttpError(400, "invalid_grant: unknown refresh token");
            }
            else throw new HttpError(400, "unsupported_grant_type");
            var access = Guid.NewGuid().ToString("N");
            var refresh = Guid.NewGuid().ToString("N");
            accessTokens[access] = DateTime.UtcNow + TokenLifetime;
            refreshTokens.Add(refresh);
            return new JObject { ["access_token"] = access, ["token_type"] = "bearer", ["expires_in"] = (long)TokenLifetime.TotalSeconds, ["refresh_token"] = refresh };
        }

        /// <summary>The maker's licensing service: there is no client licence, and no device access token is given.</summary>
        static object Licensing(string resource)
        {
            if (resource == "clientlicense") throw new HttpError(404, "No client licence is registered for this user.");
            if (resource == "accesstoken") throw new HttpError(412, "No valid licence: a device access token cannot be issued.");
            throw new HttpError(404, "Not found: " + resource);
        }

        JObject UserJson(string name)
        {
            // Only the one configured user exists, and its entity carries just the username
            // property, whereas a Nuxeo user entity also has properties such as firstName,
            // lastName, email and groups.
            if (name != user) throw new HttpError(404, "User not found: " + name);
            return new JObject
            {
                ["entity-type"] = "user",
                ["id"] = user,
                ["properties"] = new JObject { ["username"] = user },
            };
        }

        // ------------------------------------------------------------------ listings

        JObject Listing(Call call, List<Doc> all)
        {
            // Paging follows only pageSize and offset; a currentPageIndex parameter, which Nuxeo
            // also accepts for paging, is ignored here.
            var pageSize = long.TryParse(Q(call, "pageSize"), out var size) ? size : 0;
            if (pageSize <= 0 || pageSize > MaxPageSize) pageSize = all.Count > MaxPageSize || pageSize > MaxPageSize ? MaxPageSize : 0;
            var offset = long.TryParse(Q(call, "offset"), out var o) ? o : 0;
            var entries = all.Skip((int)offset).Take(pageSize == 0 ? int.MaxValue : (int)pageSize).ToList();
            var page = new Page { Entries = entries, Total = all.Count, PageSize = pageSize, Offset = offset, MaxPageSize = MaxPageSize };
            return Repository.PageJson(page, call.BaseUrl, call.Enrichers);
        }

        /// <summary>The named page providers: folder children, collection members and the default search.</summary>
        List<Doc> PageProvider(Call call, string name)
        {
            var parameters = (Q(call, "queryParams") ?? "").Split(',');
            string nxql;
            switch (name)
            {
                case "document_content":
                    nxql = "SELECT * FROM Document WHERE ecm:parentId = ? AND ecm:isVersion = 0 AND ecm:isTrashed = 0 AND ecm:mixinType != 'HiddenInNavigation'";
                    break;
                case "default_content_collection":
                    var collection = Doc(parameters[0]);
                    var members = collection.Members.Select(Repository.Get).Where(d => d != null && !d.Trashed).ToList();
                    return Repository.Sort(members, Sorting(call));
                case "default_search":
                    var conditions = new List<string> { "ecm:isVersion = 0", "ecm:isTrashed = 0", "ecm:mixinType != 'HiddenInNavigation'", "ecm:primaryType NOT IN ('Root', 'Domain', 'WorkspaceRoot', 'Favorites')" };
                    var text = Q(call, "ecm_fulltext");
                    if (!string.IsNullOrWhiteSpace(text)) conditions.Add("ecm:fulltext = '" + text.Replace("'", "\\'") + "'");
                    var filters = (Q(call, "quickFilters") ?? "").Split(',').Select(f => f.Trim()).ToList();
                    if (filters.Contains("noFolder")) conditions.Add("ecm:mixinType != 'Folderish'");
                    if (filters.Contains("onlyValidated")) conditions.Add("ecm:currentLifeCycleState = 'approved'");
                    var order = filters.Contains("mostRecent") ? " ORDER BY dc:modified DESC" : "";
                    var found = Repository.Query("SELECT * FROM Document WHERE " + string.Join(" AND ", conditions) + order, null, null, null);
                    return Q(call, "sortBy") == null ? found : Repository.Sort(found, Sorting(call));
                default:
                    throw new HttpError(404, "Unknown page provider: " + name);
            }
            return Repository.Query(nxql, parameters, Q(call, "sortBy"), Q(call, "sortOrder"));
        }

        static List<Tuple<string, bool>> Sorting(Call call)
        {
            var orders = (Q(call, "sortOrder") ?? "").Split(',');
            return (Q(call, "sortBy") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select((f, i) => Tuple.Create(f.Trim(), i < orders.Length && orders[i].Trim().Equals("desc", StringComparison.OrdinalIgnoreCase))).ToList();
        }

        // ------------------------------------------------------------------ blobs and uploads

        Blob FindBlob(Doc doc, string xpath)
        {
            if (xpath == "file:content" || xpath == "blobholder:0") return doc.Content ?? throw new HttpError(404, "No file content");
            var m = Regex.Match(xpath, "^files:files/(\\d+)/file$");
            if (m.Success && int.Parse(m.Groups[1].Value) < doc.Files.Count) return doc.Files[int.Parse(m.Groups[1].Value)];
            throw new HttpError(404, "No blob at " + xpath);
        }

        object BlobOf(Doc doc, string xpath)
        {
            var blob = FindBlob(doc, xpath);
            return Tuple.Create(200, blob.MimeType ?? "application/octet-stream", blob.Data);
        }

        /// <summary>The blob behind a download URL this server handed out.</summary>
        Blob BlobAt(string url)
        {
            var m = Regex.Match(url ?? "", "/api/v1/id/([^/]+)/@blob/(.+)$");
            if (!m.Success) throw new HttpError(400, "Not a blob URL: " + url);
            return FindBlob(Doc(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value));
        }

        JObject NewBatch()
        {
            var id = "batchId-" + Guid.NewGuid().ToString("N");
            batches[id] = new SortedDictionary<int, Blob>();
            return new JObject { ["batchId"] = id };
        }

        JObject Upload(Call call, string batchId, int index)
        {
            if (!batches.TryGetValue(batchId, out var batch)) throw new HttpError(404, "Unknown batch " + batchId);
            var name = Decode(call.Header("X-File-Name") ?? "file");
            // Chunk headers are ignored, so each POST stores its whole body as the file at that
            // index and replaces any earlier one, whereas Nuxeo also accepts chunked uploads and
            // joins the chunks into one file.
            batch[index] = new Blob { Name = name, MimeType = call.Header("X-File-Type") ?? call.Header("Content-Type"), Data = call.Body };
            return new JObject { ["batchId"] = batchId, ["fileIdx"] = index.ToString(), ["uploadType"] = "normal", ["uploadedSize"] = call.Body.Length.ToString(), ["uploaded"] = "true" };
        }

        /// <summary>A blob given in a document update: a reference into an upload batch, or a blob already stored (by its URL).</summary>
        Blob BlobFrom(JToken json)
        {
            if (json == null || json.Type == JTokenType.Null) return null;
            var batchId = (string)json["upload-batch"];
            if (batchId != null)
            {
                if (!batches.TryGetValue(batchId, out var batch) || !batch.TryGetValue(int.Parse((string)json["upload-fileId"]), out var blob))
                    throw new HttpError(400, "No file " + json["upload-fileId"] + " in batch " + batchId);
                return blob;
            }
            return BlobAt((string)json["data"]);
        }

        // ------------------------------------------------------------------ document changes

        Doc Update(Call call, Doc doc, JObject properties)
        {
            if (doc.IsVersion) throw new HttpError(400, "A version cannot be changed");
            foreach (var property in properties ?? new JObject())
            {
                if (property.Key == "file:content") doc.Content = BlobFrom(property.Value);
                else if (property.Key == "files:files") doc.Files = property.Value.Select(f => BlobFrom(f["file"])).Where(b => b != null).ToList();
                else doc.Props[property.Key] = property.Value.Type == JTokenType.Null ? null : property.Value.ToObject<object>();
            }
            Repository.Touch(doc);
            return doc;
        }

        Doc CreateChild(Call call, Doc parent, JObject json)
        {
            var properties = (JObject)json["properties"] ?? new JObject();
            var doc = Repository.Create(parent, (string)json["type"] ?? "File", (string)json["name"], (string)properties["dc:title"] ?? (string)json["name"]);
            return Update(call, doc, properties);
        }

        /// <summary>Imports an uploaded file into a folder as a document whose type follows the file: a mail becomes a MailMessage.</summary>
        Doc Import(Doc parent, Blob blob, bool extractAttachments)
        {
            var extension = Path.GetExtension(blob.Name).ToLowerInvariant();
            if (extension == ".eml" || extension == ".msg")
            {
                var mail = MailReader.Read(blob.Data, extension == ".msg");
                var doc = Repository.Create(parent, "MailMessage", blob.Name, string.IsNullOrEmpty(mail.Subject) ? blob.Name : mail.Subject);
                doc.Props["mail:messageId"] = mail.MessageId;
                doc.Props["mail:sender"] = mail.Sender;
                doc.Props["mail:sending_date"] = mail.SentOn;
                doc.Props["mail:text"] = mail.Text;
                doc.Content = blob;
                if (extractAttachments) doc.Files = mail.Attachments;
                return doc;
            }
            var created = Repository.Create(parent, "File", blob.Name, blob.Name);
            created.Content = blob;
            return created;
        }

        static List<string> Inputs(JToken input)
        {
            if (input == null) return new List<string>();
            if (input.Type == JTokenType.Array) return input.Select(i => (string)i).ToList();
            var text = (string)input;
            if (text.StartsWith("docs:")) return text.Substring(5).Split(',').Select(s => s.Trim()).ToList();
            return new List<string> { text };
        }

        JObject Entries(Call call, IEnumerable<Doc> docs) =>
            new JObject { ["entity-type"] = "documents", ["entries"] = new JArray(docs.Select(d => Json(call, d))) };

        object Operation(Call call, string operation)
        {
            if (operation == "FileManager.Import") return ImportCall(call);
            var json = call.Json;
            var input = Inputs(json["input"]);
            var parameters = (JObject)json["params"] ?? new JObject();
            var context = (JObject)json["context"] ?? new JObject();
            switch (operation)
            {
                case "UserWorkspace.Get":
                    return Json(call, Repository.UserWorkspace);
                case "Favorite.GetDocument":
                    return Json(call, Repository.FavoritesCollection());
                case "Document.AddToFavorites":
                case "Document.RemoveFromFavorites":
                    var members = Repository.FavoritesCollection().Members;
                    var targets = input.Select(Doc).ToList();
                    foreach (var doc in targets)
                    {
                        members.Remove(doc.Uid);
                        if (operation == "Document.AddToFavorites") members.Add(doc.Uid);
                    }
                    return Json(call, targets.Single());
                case "FileManager.CreateFolder":
                    var name = (string)context["name"];
                    if (string.IsNullOrEmpty(name)) throw new HttpError(400, "No folder name given");
                    var parent = Doc(input.Single());
                    return Json(call, Repository.Create(parent, parent.Type == "WorkspaceRoot" ? "Workspace" : "Folder", name, name));
                case "Document.CreateVersion":
                    var increment = (string)parameters["increment"] ?? "None";
                    if (!increment.Equals("minor", StringComparison.OrdinalIgnoreCase) && !increment.Equals("major", StringComparison.OrdinalIgnoreCase))
                        throw new HttpError(400, "increment must be minor or major");
                    return Json(call, Repository.CreateVersion(Doc(input.Single()), increment.Equals("major", StringComparison.OrdinalIgnoreCase)));
                case "Document.Update":
                    var changes = new JObject();
                    foreach (var line in ((string)parameters["properties"] ?? "").Split('\n').Where(l => l.Contains("=")))
                    {
                        var parts = line.Split(new[] { '=' }, 2);
                        changes[parts[0].Trim()] = parts[1].TrimEnd('\r').Replace("\\n", "\n");
                    }
                    return Json(call, Update(call, Doc(input.Single()), changes));
                case "Document.Trash":
                    var trashed = input.Select(Doc).ToList();
                    trashed.ForEach(Repository.Trash);
                    return Entries(call, trashed);
                case "Document.Copy":
                case "Document.Move":
                    var target = Doc((string)parameters["target"]);
                    if (!target.IsFolderish) throw new HttpError(400, "The target is not a folder");
                    var docs = input.Select(Doc).ToList();
                    if (operation == "Document.Copy") return Entries(call, docs.Select(d => Repository.Copy(d, target)).ToList());
                    if (docs.Any(d => Repository.Ancestors(target).Contains(d))) throw new HttpError(400, "A folder cannot be moved into itself");
                    docs.ForEach(d => Repository.Move(d, target));
                    return Entries(call, docs);
                case "Blob.BulkDownload":
                    return Zip(input.Select(Doc).ToList());
                case "Document.GetMetadataHtml":
                    return new JObject { ["entity-type"] = "string", ["value"] = MetadataHtml(Doc(input.Single()), (string)parameters["doctype"], (string)parameters["lang"]) };
            }
            throw new HttpError(404, "Unknown operation " + operation);
        }

        object ImportCall(Call call)
        {
            var parts = Multipart.Parse(call.Body, call.Header("Content-Type"));
            var file = parts.FirstOrDefault(p => p.FileName != null) ?? throw new HttpError(400, "No file in the request");
            var json = parts.Where(p => p.FileName == null).Select(p => JObject.Parse(Encoding.UTF8.GetString(p.Data))).FirstOrDefault() ?? new JObject();
            var parentPath = (string)((JObject)json["context"])?["currentDocument"] ?? throw new HttpError(400, "No currentDocument in the context");
            var extract = string.Equals(call.Header("X-Extract-Attachments") ?? "", "true", StringComparison.OrdinalIgnoreCase);
            var blob = new Blob { Name = file.FileName, MimeType = MimeOf(file.FileName, file.ContentType), Data = file.Data };
            return Json(call, Import(Doc(parentPath), blob, extract));
        }

        static string MimeOf(string fileName, string given)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".eml": return "message/rfc822";
                case ".msg": return "application/vnd.ms-outlook";
                case ".txt": return "text/plain";
                case ".pdf": return "application/pdf";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
            }
            return string.IsNullOrEmpty(given) || given == "application/octet-stream" ? "application/octet-stream" : given;
        }

        /// <summary>The files of the given folders (and of their sub-folders) as one zip archive.</summary>
        object Zip(List<Doc> roots)
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    var names = new HashSet<string>();
                    foreach (var root in roots)
                    {
                        var rootPath = Repository.PathOf(Repository.Get(root.ParentUid) ?? root);
                        var items = root.IsFolderish ? Repository.Descendants(root) : new[] { root };
                        foreach (var doc in items.Where(d => !d.Trashed && d.Content != null))
                        {
                            var relative = Repository.PathOf(doc).Substring(rootPath.TrimEnd('/').Length + 1);
                            var entryName = relative.Substring(0, relative.Length - doc.Name.Length) + doc.Content.Name;
                            for (var i = 1; !names.Add(entryName); i++) entryName = Path.ChangeExtension(entryName, null) + " (" + i + ")" + Path.GetExtension(doc.Content.Name);
                            using (var stream = zip.CreateEntry(entryName).Open()) stream.Write(doc.Content.Data, 0, doc.Content.Data.Length);
                        }
                    }
                }
                return Tuple.Create(200, "application/zip", memory.ToArray());
            }
        }

        string MetadataHtml(Doc doc, string docType, string lang)
        {
            var rows = new StringBuilder();
            void Row(string label, object value) => rows.Append("<tr><th>").Append(WebUtility.HtmlEncode(label)).Append("</th><td>")
                .Append(WebUtility.HtmlEncode(value is DateTime date ? Repository.Date(date) : value is IEnumerable<string> list ? string.Join(", ", list) : value?.ToString() ?? "")).Append("</td></tr>");
            Row("Type", docType ?? doc.Type);
            Row("Path", Repository.PathOf(doc));
            Row("State", doc.State);
            foreach (var property in doc.Props.OrderBy(p => p.Key)) Row(property.Key, property.Value);
            if (doc.Content != null) Row("file:content", doc.Content.Name + " (" + doc.Content.Data.Length + " bytes)");
            foreach (var file in doc.Files) Row("files:files", file.Name);
            return "<html lang=\"" + WebUtility.HtmlEncode(lang ?? "en") + "\"><body><h1>" + WebUtility.HtmlEncode((string)doc.Props["dc:title"])
                   + "</h1><table>" + rows + "</table></body></html>";
        }

        /// <summary>The Office Online edit address of a document's file: a plain page that names the document and the file.</summary>
        object WopiPage(Doc doc, string xpath) => Html(200, "<html><head><title>Office Online</title></head><body><h1>" + WebUtility.HtmlEncode((string)doc.Props["dc:title"])
            + "</h1><p>" + WebUtility.HtmlEncode(FindBlob(doc, xpath).Name) + "</p></body></html>");

        /// <summary>The web UI entry: the path after #!/browse names the document, which the page reads with the REST API.</summary>
        const string BrowserPage = "<html><head><title>Repository</title></head><body><h1 id=\"title\"></h1><p id=\"path\"></p><script>"
            + "var path = decodeURIComponent(location.hash.replace(/^#!\\/browse/, '')) || '/';"
            + "fetch('../api/v1/path' + path).then(function (r) { return r.json(); }).then(function (d) {"
            + "document.getElementById('title').textContent = d.title; document.getElementById('path').textContent = d.path; });"
            + "</script></body></html>";
    }
}
