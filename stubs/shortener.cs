// Stand-in da Supabase Edge Function "shorten" para testes e exemplos locais; não é o serviço real.
// Guarda os slugs só em memória. Iniciar com: dotnet run stubs/shortener.cs -- --urls http://127.0.0.1:PORTA
#:sdk Microsoft.NET.Sdk.Web
#:property PublishAot=false

using System.Collections.Concurrent;

var app = WebApplication.Create(args);
var urls = new ConcurrentDictionary<string, string>();

app.MapPost("/functions/v1/shorten", (HttpRequest req, ShortenRequest body) =>
{
    if (!req.Headers.ContainsKey("x-erp-key"))
        return Results.Unauthorized();
    if (!Uri.TryCreate(body.url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
        return Results.BadRequest(new { error = "URL inválida." });

    string slug;
    do slug = Guid.NewGuid().ToString("N")[..8];
    while (!urls.TryAdd(slug, body.url));

    return Results.Ok(new { shortUrl = $"{req.Scheme}://{req.Host}/{slug}", slug, originalUrl = body.url, createdAt = DateTime.UtcNow });
});

app.MapGet("/{slug}", (string slug) => urls.TryGetValue(slug, out var url) ? Results.Redirect(url) : Results.NotFound());

app.Run();

record ShortenRequest(string url);
