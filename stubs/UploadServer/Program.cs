// Stand-in for the upload service that Form1 talks to (the real service is no part of this project).
// It keeps one account and stores each accepted file in a folder, beside a JSON record of its request.
// Start: dotnet run --project stubs/UploadServer -- --urls http://127.0.0.1:5099 --handle NAME --authkey KEY --storage DIR
// and point the program at it with the appSettings entry restUrl = http://127.0.0.1:5099/
using System.Collections.Concurrent;
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();
string handle = app.Configuration["handle"], authkey = app.Configuration["authkey"];
string storage = Directory.CreateDirectory(app.Configuration["storage"]).FullName;
// Each one-time token issued by webupload, with the storage key and the request it belongs to.
var issued = new ConcurrentDictionary<string, (string key, UploadRequest request)>();

app.MapPost("/webupload", (UploadRequest request, HttpRequest http) =>
{
    if (request.handle != handle || request.authkey != authkey)
    {
        return Results.Json(new { status = 403, message = "Unknown handle or auth key" });
    }
    string key = Guid.NewGuid().ToString("N"), token = Guid.NewGuid().ToString("N");
    issued[token] = (key, request);
    return Results.Json(new { status = 200, url = $"{http.Scheme}://{http.Host}/upload", fields = new { key, token } });
});

app.MapPost("/upload", async (HttpRequest http) =>
{
    if (!http.HasFormContentType) { return Results.StatusCode(403); }
    var form = await http.ReadFormAsync();
    var file = form.Files["file"];
    if (file == null || form.Count != 2 || !issued.TryRemove(form["token"].ToString(), out var entry) || entry.key != form["key"])
    {
        return Results.StatusCode(403);
    }
    using (var stored = File.Create(Path.Combine(storage, entry.key)))
    {
        await file.CopyToAsync(stored);
    }
    var r = entry.request;
    File.WriteAllText(Path.Combine(storage, entry.key + ".json"),
        JsonSerializer.Serialize(new { r.fileName, r.handle, r.visibility, r.maturityRating }));
    return Results.NoContent();
});

app.Run();

record UploadRequest(string fileName, string fileType, string handle, string authkey, int visibility, int maturityRating);
