// Replacement back end (stand-in for the servers the client names): serves both programs' endpoints from data.json.
using System.Text.Json.Nodes;

namespace Server;

public static class ReplacementServer
{
    // Builds the server; tests start it in-process with "--urls http://127.0.0.1:0".
    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        MainApi.Map(app, data["main"]);
        OldApi.Map(app, data["old"]);
        return app;
    }

    public static void Main(string[] args) => Create(args).Run();
}
