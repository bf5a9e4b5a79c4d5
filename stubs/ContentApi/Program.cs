// Stand-in for the content API server that ApiUrl names (content-api.example), which cannot be had
// here. Its answers are computed from data/catalog.json, data/users.json, data/images/ and the request,
// each route shaped by what the callers in src/ send and read. It listens on 127.0.0.1 only (port 5080
// unless --urls says otherwise). With http_proxy pointing at it, it also plays the network: the
// request for http://www.google.com that CheckInternet makes arrives here as GET /.
using System.Text;
using System.Text.Json.Nodes;
using Jose;

ContentApiServer.Create(args).Run();

public static class ContentApiServer
{
    #region Methods
    /// <summary>
    /// Settings: --urls, JWT_SECRET_KEY (the key that SplashScreenAnimation verifies with, unless set)
    /// and TOKEN_LIFETIME_SECONDS (3600 unless set), from the command line or the environment.
    /// </summary>
    public static WebApplication Create(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        if (builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        }
        byte[] key = Encoding.UTF8.GetBytes(builder.Configuration["JWT_SECRET_KEY"] ?? "YOUR_JWT_SECRET_KEY");
        long lifetime = long.Parse(builder.Configuration["TOKEN_LIFETIME_SECONDS"] ?? "3600");
        string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        JsonNode[] catalog = Load(dataFolder, "catalog.json").OrderBy(s => (int)s["sequenceNo"]).ToArray();
        JsonNode[] users = Load(dataFolder, "users.json");
        HashSet<string> acceptedTerms = new HashSet<string>();

        JsonNode FindUser(string userID) => users.FirstOrDefault(u => (string)u["userID"] == userID);
        JsonNode FindModel(Func<JsonNode, bool> which) => catalog.SelectMany(s => s["vrModels"].AsArray()).FirstOrDefault(which);
        JsonNode Subscription(JsonNode user, string uuid) => user?["subscriptions"].AsArray().FirstOrDefault(s => (string)s["uuid"] == uuid);
        string Host(HttpRequest request) => request.Scheme + "://" + request.Host;

        // The user whose unexpired token signed with the key is sent as "Bearer <token>", else null.
        string TokenUser(HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            try
            {
                JsonNode claims = JsonNode.Parse(JWT.Decode(header.Substring("Bearer ".Length), key, JwsAlgorithm.HS256));
                return header.StartsWith("Bearer ") && (long)claims["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? (string)claims["userID"] : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        WebApplication app = builder.Build();

        app.MapGet("/", () => "OK");

        app.MapPost("/api/authenticate", async (HttpRequest request) =>
        {
            JsonNode body = await ReadBody(request);
            JsonNode user = FindUser((string)body?["userID"]);
            if (user == null || (string)user["password"] != (string)body["password"])
            {
                JsonObject errors = new JsonObject { ["userID"] = new JsonArray("The e-mail address or the password is wrong.") };
                return Results.Json(new JsonObject { ["errors"] = errors, ["status"] = 400 }, statusCode: 400);
            }
            JsonObject answer = user.DeepClone().AsObject();
            string userID = (string)user["userID"];
            answer.Remove("password");
            answer.Remove("subscriptions");
            lock (acceptedTerms)
            {
                answer["isTermsAccepted"] = (bool)user["isTermsAccepted"] || acceptedTerms.Contains(userID);
            }
            answer["numberOfCourseEnroll"] = user["subscriptions"].AsArray().Count;
            Dictionary<string, object> claims = new Dictionary<string, object>
            {
                ["userID"] = userID,
                ["exp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + lifetime
            };
            answer["token"] = JWT.Encode(claims, key, JwsAlgorithm.HS256);
            return Results.Json(answer);
        });

        app.MapPost("/api/logout", async (HttpRequest request) =>
        {
            JsonNode body = await ReadBody(request);
            int status = FindUser((string)body?["userId"]) != null ? 200 : 404;
            return Results.Json(new JsonObject { ["statusCode"] = status }, statusCode: status);
        });

        app.MapPut("/api/user-license", async (HttpRequest request) =>
        {
            JsonNode body = await ReadBody(request);
            string userID = TokenUser(request);
            if (userID == null || userID != (string)body?["userID"])
            {
                return Results.StatusCode(401);
            }
            lock (acceptedTerms)
            {
                acceptedTerms.Add(userID);
            }
            return Results.Json(new JsonObject { ["statusCode"] = 200 });
        });

        app.MapGet("/api/vr-catalog", (HttpRequest request) =>
        {
            JsonArray subjects = new JsonArray(catalog.Select(s => s.DeepClone()).ToArray());
            foreach (JsonNode model in subjects.SelectMany(s => s["vrModels"].AsArray()))
            {
                model["imageURL"] = Host(request) + (string)model["imageURL"];
            }
            return Results.Json(subjects);
        });

        app.MapGet("/api/my-vr-models/subject-nested/{email}/{mac?}", (string email, HttpRequest request) =>
        {
            if (TokenUser(request) != email)
            {
                return Results.StatusCode(401);
            }
            JsonNode user = FindUser(email);
            JsonArray subjects = new JsonArray();
            foreach (JsonNode subject in catalog)
            {
                JsonArray models = new JsonArray();
                foreach (JsonNode model in subject["vrModels"].AsArray().Where(m => Subscription(user, (string)m["uuid"]) != null))
                {
                    JsonNode copy = model.DeepClone();
                    copy["imageURL"] = Host(request) + (string)model["imageURL"];
                    copy["isUpdateAvailable"] = (bool)Subscription(user, (string)model["uuid"])["isUpdateAvailable"];
                    models.Add(copy);
                }
                if (models.Count > 0)
                {
                    JsonObject entry = subject.DeepClone().AsObject();
                    entry["vrModels"] = models;
                    subjects.Add(entry);
                }
            }
            return Results.Json(subjects);
        });

        app.MapGet("/api/my-vr-models/model-msi-content/{userId}/{uuid}/{mac?}", (string userId, string uuid, HttpRequest request) =>
        {
            if (TokenUser(request) != userId)
            {
                return Results.StatusCode(401);
            }
            JsonNode model = Subscription(FindUser(userId), uuid) != null ? FindModel(m => (string)m["uuid"] == uuid) : null;
            return model == null ? Results.NotFound() : Results.Json(Host(request) + "/files/" + (string)model["buildName"] + ".msi");
        });

        // No installer file is kept: its bytes are made from the model.
        app.MapGet("/files/{file}", (string file) =>
        {
            JsonNode model = FindModel(m => (string)m["buildName"] + ".msi" == file);
            if (model == null)
            {
                return Results.NotFound();
            }
            string content = "Installer stand-in for " + model["name"] + "\nuuid=" + model["uuid"] + "\nbuildName=" + model["buildName"] + "\nupdatedOn=" + model["updatedOn"] + "\n";
            return Results.File(Encoding.UTF8.GetBytes(content), "application/octet-stream", file);
        });

        app.MapGet("/images/{name}", (string name) =>
        {
            string path = Path.Combine(dataFolder, "images", Path.GetFileName(name));
            return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
        });

        return app;
    }

    private static JsonNode[] Load(string dataFolder, string fileName)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, fileName))).AsArray().ToArray();
    }

    private static async Task<JsonNode> ReadBody(HttpRequest request)
    {
        try
        {
            return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
        }
        catch (Exception)
        {
            return null;
        }
    }
    #endregion
}
