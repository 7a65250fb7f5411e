// Stand-in for the high-score web server that ScoreStore talks to, not the real server: it keeps one list
// in memory. Start it with --urls http://127.0.0.1:5080
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class ScoreServer
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        string list = "<HighScoreList><scoreEntries /></HighScoreList>";
        app.MapGet("/ScoreList", () => Results.Text(list, "text/xml"));
        app.MapPost("/Upload", async (HttpRequest request) =>
        {
            var file = (await request.ReadFormAsync()).Files.GetFile("file");
            if (file == null) return Results.BadRequest("no file");
            using var reader = new StreamReader(file.OpenReadStream());
            list = await reader.ReadToEndAsync();
            return Results.Ok();
        });
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
