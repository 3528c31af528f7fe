// Stand-in for the product's backend (REST API and file storage), see README.md "stubs/".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValreDex.Model.Accounts.DTOs;
using ValreDex.Model.Contracts.DTOs;
using ValreDex.Model.Exceptions;
using ValreDex.Model.Products.DTOs;
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Publications.Enums;
using ValreDex.Model.Servers.DTOs;
using ValreDex.Model.SharedAccessSignature.DTOs;
using ValreDex.Model.Updates.DTOs;

namespace BackendStub
{
    /// <summary>
    /// HTTP server answering the API (v1/, v2/), the storage containers of each server in
    /// servers.json and the update zips. Every reply is computed from the data folder per request.
    /// </summary>
    public class Backend : IDisposable
    {
        private const string ListContainer = "publicationslist";
        private const string FilesContainer = "files";

        private readonly int _port;
        private readonly string _dataFolder;
        private readonly byte[] _signingKey = new byte[32];
        private readonly object _tokenLock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private int _expiredTokensToIssue;

        public int ExpiredTokensToIssue
        {
            get { lock (_tokenLock) { return _expiredTokensToIssue; } }
            set { lock (_tokenLock) { _expiredTokensToIssue = value; } }
        }

        /// <summary>When set, only this container's read tokens count against ExpiredTokensToIssue.</summary>
        public string ExpiredTokensContainer { get; set; }

        public int TokenLifetimeSeconds { get; set; }

        /// <summary>How long each request waits before it is answered, so that a test can act while one is pending.</summary>
        public int ReplyDelayMilliseconds { get; set; }

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public string BaseUri => $"http://127.0.0.1:{_port}/";

        public Backend(int port, string dataFolder)
        {
            _port = port;
            _dataFolder = dataFolder;
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(_signingKey);
            }

            var settings = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "settings.json")));
            TokenLifetimeSeconds = (int)settings["TokenLifetimeSeconds"];
        }

        public void Start()
        {
            _listener.Prefixes.Add(BaseUri);
            _listener.Start();
            var acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            acceptThread.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener stopped
                }

                // Each request runs on its own pool thread, so downloads are served concurrently.
                Task.Run(() => Handle(context));
            }
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public byte[] Body = new byte[0];
        }

        private void Handle(HttpListenerContext context)
        {
            Thread.Sleep(ReplyDelayMilliseconds);
            var request = context.Request;
            var rawUrl = request.RawUrl;
            var queryStart = rawUrl.IndexOf('?');
            var rawPath = queryStart < 0 ? rawUrl : rawUrl.Substring(0, queryStart);
            var rawQuery = queryStart < 0 ? "" : rawUrl.Substring(queryStart + 1);

            Reply reply;
            try
            {
                var segments = rawPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                                      .Select(Uri.UnescapeDataString).ToArray();
                reply = Route(request, segments, ParseQuery(rawQuery));
            }
            catch (Exception e)
            {
                reply = Text(500, e.ToString());
            }

            Requests.Enqueue($"{reply.Status} {request.HttpMethod} {rawPath}");
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to do.
            }
        }

        private Reply Route(HttpListenerRequest request, string[] s, Dictionary<string, string> q)
        {
            var get = request.HttpMethod == "GET";
            if (s.Length == 0)
            {
                return Text(404, "Not found");
            }

            if (Is(s[0], "v1") || Is(s[0], "v2"))
            {
                var authorization = request.Headers["Authorization"] ?? "";
                if (!authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || authorization.Substring(7).Trim().Length == 0)
                {
                    return Text(401, "Unauthorized");
                }

                if (get && Match(s, "v1", "Accounts", null))
                {
                    return GetAccount(s[2]);
                }
                if (get && Match(s, "v1", "LicenseProducts") && q.ContainsKey("$filter"))
                {
                    return GetProductsByLibrary(q["$filter"]);
                }
                if (get && Match(s, "v1", "LicenseProducts", null))
                {
                    return GetProduct(s[2]);
                }
                if (get && Match(s, "v1", "LicenseProducts", "Accounts", null, "DownloadableProducts"))
                {
                    return GetDownloadableProducts(s[3]);
                }
                if (get && Match(s, "v1", "ContractProducts", null))
                {
                    return GetContractProduct(s[2]);
                }
                if (get && Match(s, "v2", "ZentatoUpdate", "Downloader", "PublicationsPackage"))
                {
                    return GetPublicationsPackage(q);
                }
                if (get && Match(s, "v2", "ZentatoUpdate", "Downloader", "PublicationsServers"))
                {
                    return GetPublicationsServers(q);
                }
                if (get && Match(s, "v2", "ZentatoUpdate", "Containers", null, "Downloader", "ReadSAS"))
                {
                    return GetReadSas(s[3]);
                }
                if (request.HttpMethod == "POST" && Match(s, "v2", "ZentatoUpdate", "Downloader", "Authenticate"))
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    return Authenticate(body);
                }
                if (get && Match(s, "v2", "ZentatoUpdate", "Downloader", "GetApplicationUpdate"))
                {
                    return GetApplicationUpdate(q.TryGetValue("applicationVersion", out var v) ? v : "");
                }
                return Text(404, "Not found");
            }

            if (get && Match(s, "updates", null) && s[1].EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                return GetUpdateZip(s[1].Substring(0, s[1].Length - 4));
            }

            // Storage: {server path}/{container}/{name}, authorised by the token in the query.
            if (get)
            {
                var joined = string.Join("/", s);
                foreach (var server in LoadServers())
                {
                    var prefix = server.Path.Trim('/') + "/";
                    if (!joined.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    var rest = joined.Substring(prefix.Length).Split('/');
                    if (rest.Length == 2 && (rest[0] == ListContainer || rest[0] == FilesContainer))
                    {
                        if (!TokenIsValid(rest[0], q))
                        {
                            return Text(403, "Forbidden");
                        }
                        return rest[0] == ListContainer ? GetPublicationList(server, rest[1]) : GetBlob(rest[1]);
                    }
                }
            }

            return Text(404, "Not found");
        }

        // ---- API ----

        private Reply GetAccount(string id)
        {
            var account = LoadAccounts().FirstOrDefault(a => a.Id.ToString() == id);
            return account == null ? Text(404, "Not found") : Json(account);
        }

        private Reply GetProduct(string id)
        {
            var product = LoadProducts().FirstOrDefault(p => p.Dto.Id.ToString() == id);
            return product == null ? Text(404, "Not found") : Json(product.Dto);
        }

        private Reply GetProductsByLibrary(string filter)
        {
            // The value arrives as: Library eq '<value with ' doubled>' (already unescaped once).
            var match = Regex.Match(filter, @"^\s*Library\s+eq\s+'(.*)'\s*$");
            if (!match.Success)
            {
                return Text(400, "Unsupported filter");
            }
            var library = match.Groups[1].Value.Replace("''", "'");
            return Json(LoadProducts().Where(p => p.Dto.Library == library).Select(p => p.Dto).ToList());
        }

        private Reply GetDownloadableProducts(string accountId)
        {
            var account = LoadAccounts().FirstOrDefault(a => a.Id.ToString() == accountId);
            if (account == null)
            {
                return Text(404, "Not found");
            }
            return Json(LoadProducts().Where(p => p.HeldBy.Contains(account.Id)).Select(p => p.Dto).ToList());
        }

        private Reply GetContractProduct(string id)
        {
            var contract = Load("contracts.json").FirstOrDefault(c => (string)c["Id"] == id);
            if (contract == null)
            {
                return Text(404, "Not found");
            }
            return Json(new ContractProductGetResponse { ContractTypeId = (int)contract["contractTypeId"] });
        }

        private Reply GetPublicationsPackage(Dictionary<string, string> q)
        {
            if (!int.TryParse(q.TryGetValue("productId", out var p) ? p : null, out var productId) ||
                !int.TryParse(q.TryGetValue("accountId", out var a) ? a : null, out var accountId))
            {
                return Json(new PublicationPackageItemsGetResponse(PublicationPackageItemsErrors.InvalidRequest));
            }

            if (!Holds(accountId, productId))
            {
                return Json(new PublicationPackageItemsGetResponse(PublicationPackageItemsErrors.InvalidComponentProductId));
            }

            var publications = LoadPublications().Where(x => x.ProductId == productId).ToList();
            // An empty version (the client can send "&version=") counts as no version.
            var version = q.TryGetValue("version", out var v) && v.Length > 0 ? v : null;
            if (version == null && publications.Count > 0)
            {
                version = publications.Select(x => x.Version).OrderByDescending(x => x, Comparer<string>.Create(CompareVersions)).First();
            }
            publications = publications.Where(x => CompareVersions(x.Version, version) == 0).ToList();

            if (publications.Count == 0)
            {
                return Json(new PublicationPackageItemsGetResponse(PublicationPackageItemsErrors.PublicationPackageItemsNotFound));
            }

            var items = publications.Select(x =>
            {
                var item = new PublicationPackageItemGetResponse(null, x.PublicationId, x.ComponentId, x.ComponentName,
                    (eComponentType)x.ComponentType, x.PublicationDate, x.Version, x.IsVisibleOnUi, x.ComponentProductId,
                    null, null, x.PublicationDescription, null, x.IsBetaVersion);
                var length = PublicationFiles(x.PublicationId).Sum(f => new FileInfo(f).Length);
                // Length and LengthDescription only have private setters.
                typeof(PublicationPackageItemGetResponse).GetProperty("Length").SetValue(item, length.ToString(CultureInfo.InvariantCulture));
                typeof(PublicationPackageItemGetResponse).GetProperty("LengthDescription").SetValue(item, DescribeLength(length));
                return item;
            }).ToList();

            return Json(new PublicationPackageItemsGetResponse(null, items));
        }

        private Reply GetPublicationsServers(Dictionary<string, string> q)
        {
            int.TryParse(q.TryGetValue("publicationId", out var p) ? p : null, out var publicationId);
            var known = LoadPublications().Any(x => x.PublicationId == publicationId);
            var servers = known ? LoadServers().Where(x => x.Publications.Contains(publicationId)).ToList() : new List<ServerRecord>();
            if (servers.Count == 0)
            {
                return Json(new ServersGetResponse(ServerErrors.ServersNotFound, null));
            }

            return Json(new ServersGetResponse(null, servers.Select(x => new ServerGetResponse(null, x.ServerId, x.Name,
                BaseUri + x.Path.Trim('/'), FilesContainer, ListContainer, x.Priority, "publicationscontentlist")).ToList()));
        }

        private Reply GetReadSas(string container)
        {
            var expired = false;
            lock (_tokenLock)
            {
                if (_expiredTokensToIssue > 0 && (ExpiredTokensContainer == null || ExpiredTokensContainer == container))
                {
                    _expiredTokensToIssue--;
                    expired = true;
                }
            }

            var lifetime = expired ? 0 : TokenLifetimeSeconds;
            var se = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (expired ? -1 : lifetime);
            return Json(new SharedAccessSignatureGetResponse
            {
                SasToken = $"?se={se}&sig={Sign(container, se.ToString(CultureInfo.InvariantCulture))}",
                ContainerUri = BaseUri + container,
                ExpiresIn = lifetime
            });
        }

        private Reply Authenticate(string body)
        {
            // This is the product's licence check and it ALWAYS refuses (400): nothing in the data
            // or in the request makes it pass. Only the reason depends on the data.
            var json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            int.TryParse((string)json["AccountId"], out var accountId);
            int.TryParse((string)json["ProductId"], out var productId);
            return Text(400, Holds(accountId, productId) ? "MissingProductUseRight" : "MissingLicenseProduct");
        }

        private Reply GetApplicationUpdate(string applicationVersion)
        {
            var newest = UpdateVersions().OrderByDescending(x => x, Comparer<string>.Create(CompareVersions)).FirstOrDefault();
            var hasNew = newest != null && CompareVersions(newest, applicationVersion) > 0;
            return Json(new UpdatesGetResponse
            {
                hasNewVersion = hasNew,
                FileUri = hasNew ? $"{BaseUri}updates/{newest}.zip" : null
            });
        }

        private Reply GetUpdateZip(string version)
        {
            // Only existing folder names match, so the version cannot point elsewhere.
            var name = UpdateVersions().FirstOrDefault(x => x == version);
            if (name == null)
            {
                return Text(404, "Not found");
            }

            var folder = Path.Combine(_dataFolder, "updates", name);
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal);
            return Zip(files.Select(f => new KeyValuePair<string, string>(RelativeTo(folder, f), f)));
        }

        // ---- Storage ----

        private Reply GetPublicationList(ServerRecord server, string publicationIdText)
        {
            if (!int.TryParse(publicationIdText, out var publicationId) ||
                !LoadPublications().Any(x => x.PublicationId == publicationId) ||
                !server.Publications.Contains(publicationId))
            {
                return Text(404, "Not found");
            }

            var folder = PublicationFolder(publicationId);
            var list = PublicationFiles(publicationId).Select(f =>
            {
                var relativeFolder = RelativeTo(folder, Path.GetDirectoryName(f));
                var relativePath = relativeFolder.Length == 0 ? "." : relativeFolder;
                var name = Path.GetFileName(f);
                return new JObject
                {
                    ["md5"] = Md5(f),
                    ["url"] = $"{publicationId}/{relativePath}/{name}",
                    ["name"] = name,
                    ["zipName"] = name + ".zip",
                    ["relativePath"] = relativePath,
                    ["size"] = new FileInfo(f).Length
                };
            });
            return Json(new JArray(list));
        }

        private Reply GetBlob(string md5)
        {
            var root = Path.Combine(_dataFolder, "publications");
            var files = Directory.Exists(root)
                ? Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
            var file = files.FirstOrDefault(f => string.Equals(Md5(f), md5, StringComparison.OrdinalIgnoreCase));
            if (file == null)
            {
                return Text(404, "Not found");
            }
            return Zip(new[] { new KeyValuePair<string, string>(Path.GetFileName(file), file) });
        }

        private bool TokenIsValid(string container, Dictionary<string, string> q)
        {
            if (!q.TryGetValue("se", out var se) || !q.TryGetValue("sig", out var sig) || !long.TryParse(se, out var expiry))
            {
                return false;
            }
            return sig == Sign(container, se) && expiry >= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private string Sign(string container, string se)
        {
            using (var hmac = new HMACSHA256(_signingKey))
            {
                return Hex(hmac.ComputeHash(Encoding.UTF8.GetBytes($"{container}|{se}")));
            }
        }

        // ---- Data ----

        private sealed class ProductRecord
        {
            public LicenseProductGetResponse Dto;
            public List<int> HeldBy;
        }

        private sealed class PublicationRecord
        {
            public int PublicationId { get; set; }
            public int ProductId { get; set; }
            public string Version { get; set; }
            public int ComponentId { get; set; }
            public string ComponentName { get; set; }
            public int ComponentProductId { get; set; }
            public int ComponentType { get; set; }
            public bool IsVisibleOnUi { get; set; }
            public string PublicationDescription { get; set; }
            public DateTime PublicationDate { get; set; }
            public bool IsBetaVersion { get; set; }
        }

        private sealed class ServerRecord
        {
            public int ServerId { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
            public int Priority { get; set; }
            public List<int> Publications { get; set; }
        }

        private JArray Load(string fileName) => JArray.Parse(File.ReadAllText(Path.Combine(_dataFolder, fileName)));

        private List<AccountGetResponse> LoadAccounts() => Load("accounts.json").ToObject<List<AccountGetResponse>>();

        private List<ProductRecord> LoadProducts() => Load("products.json").Select(p => new ProductRecord
        {
            Dto = p.ToObject<LicenseProductGetResponse>(),
            HeldBy = p["HeldBy"]?.ToObject<List<int>>() ?? new List<int>()
        }).ToList();

        private List<PublicationRecord> LoadPublications() => Load("publications.json").ToObject<List<PublicationRecord>>();

        private List<ServerRecord> LoadServers() => Load("servers.json").ToObject<List<ServerRecord>>();

        private bool Holds(int accountId, int productId)
        {
            return LoadAccounts().Any(a => a.Id == accountId) &&
                   LoadProducts().Any(p => p.Dto.Id == productId && p.HeldBy.Contains(accountId));
        }

        private string PublicationFolder(int publicationId) => Path.Combine(_dataFolder, "publications", publicationId.ToString(CultureInfo.InvariantCulture));

        // Read from disk on every call: tests delete files to simulate missing blobs.
        private IEnumerable<string> PublicationFiles(int publicationId)
        {
            var folder = PublicationFolder(publicationId);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
        }

        private IEnumerable<string> UpdateVersions()
        {
            var folder = Path.Combine(_dataFolder, "updates");
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName) : Enumerable.Empty<string>();
        }

        // ---- Helpers ----

        private static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // null in the pattern matches any one segment.
        private static bool Match(string[] segments, params string[] pattern)
        {
            if (segments.Length != pattern.Length)
            {
                return false;
            }
            for (var i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] != null && !Is(segments[i], pattern[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static Dictionary<string, string> ParseQuery(string rawQuery)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in rawQuery.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = part.IndexOf('=');
                var key = Uri.UnescapeDataString(equals < 0 ? part : part.Substring(0, equals));
                result[key] = equals < 0 ? "" : Uri.UnescapeDataString(part.Substring(equals + 1));
            }
            return result;
        }

        // Numeric comparison by dot parts; a missing or non-numeric part counts as 0.
        private static int CompareVersions(string a, string b)
        {
            var x = (a ?? "").Split('.');
            var y = (b ?? "").Split('.');
            for (var i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                long.TryParse(i < x.Length ? x[i] : "0", out var m);
                long.TryParse(i < y.Length ? y[i] : "0", out var n);
                if (m != n)
                {
                    return m.CompareTo(n);
                }
            }
            return 0;
        }

        private static string DescribeLength(long bytes)
        {
            if (bytes < 1024)
            {
                return $"{bytes} B";
            }
            if (bytes < 1024 * 1024)
            {
                return (bytes / 1024.0).ToString("0.#", CultureInfo.InvariantCulture) + " KB";
            }
            return (bytes / (1024.0 * 1024.0)).ToString("0.#", CultureInfo.InvariantCulture) + " MB";
        }

        private static string RelativeTo(string folder, string path)
        {
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path) + (Directory.Exists(path) ? Path.DirectorySeparatorChar.ToString() : "");
            return full.Substring(Math.Min(root.Length, full.Length)).TrimEnd(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static string Md5(string file)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(file))
            {
                return Hex(md5.ComputeHash(stream));
            }
        }

        private static string Hex(byte[] bytes) => string.Concat(bytes.Select(b => b.ToString("x2")));

        private static Reply Json(object value) => new Reply { Body = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(value)) };

        private static Reply Text(int status, string text) => new Reply
        {
            Status = status,
            ContentType = "text/plain; charset=utf-8",
            Body = new UTF8Encoding(false).GetBytes(text)
        };

        // Entries: (name inside the zip, file on disk).
        private static Reply Zip(IEnumerable<KeyValuePair<string, string>> entries)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                {
                    foreach (var entry in entries)
                    {
                        using (var target = zip.CreateEntry(entry.Key).Open())
                        using (var source = File.OpenRead(entry.Value))
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                return new Reply { ContentType = "application/zip", Body = buffer.ToArray() };
            }
        }
    }
}
