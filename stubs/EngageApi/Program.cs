// Stand-in for the Engage API server and the login website, which can't be had here.
// /login issues a JWT signed with this program's own key for a user in users.json and sends the browser to the app's /Auth page;
// the clarity routes answer as the Engage API does for the calls that SFBasicApi makes.
using Engage.Core.Data.Shared;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
var appUrl = builder.Configuration["AppUrl"] ?? "http://localhost:5000";
builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy.WithOrigins(appUrl).WithHeaders("Authorization", "Content-Type").WithMethods("POST")));
var app = builder.Build();
app.UseCors();

var users = JsonSerializer.Deserialize<List<StubUser>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")), JsonSerializerOptions.Web)!;
var key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
var handler = new JsonWebTokenHandler();
var events = new ConcurrentQueue<UserBehaviorRecord>();

async Task<StubUser?> Caller(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    if (!header.StartsWith("Bearer "))
    {
        return null;
    }
    var result = await handler.ValidateTokenAsync(header["Bearer ".Length..], new TokenValidationParameters { IssuerSigningKey = key, ValidateIssuer = false, ValidateAudience = false });
    return result.IsValid ? users.FirstOrDefault(u => u.Id.ToString() == result.Claims["sub"] as string) : null;
}

app.MapGet("/login", (string? email) =>
{
    var user = users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
    if (user is null)
    {
        return Results.Text($"No user with the email '{email}'.", statusCode: 404);
    }
    var token = handler.CreateToken(new SecurityTokenDescriptor
    {
        Claims = new Dictionary<string, object> { ["sub"] = user.Id.ToString(), ["email"] = user.Email },
        Expires = DateTime.UtcNow.AddHours(8),
        SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256),
    });
    return Results.Redirect($"{appUrl}/Auth?token={token}");
});

app.MapGet("/logout", () => Results.Content(
    "<p>You are signed out.</p><p>Sign in again as: " + string.Join(", ", users.Select(u => $"<a href=\"/login?email={u.Email}\">{u.FirstName} {u.LastName}</a>")) + "</p>",
    "text/html"));

app.MapPost("/clarity/users/me/view", async (HttpRequest request, SFUserViewRequest body, bool allowOldLogins) =>
    await Caller(request) is { } user
        ? Results.Ok(new SFUserView { User = new SFUser { Id = user.Id, FirstName = user.FirstName, LastName = user.LastName }, UserRoles = body.GetRoles ? user.Roles : new List<UserRoleClaim>() })
        : Results.Unauthorized());

app.MapPost("/clarity/user-events", async (HttpRequest request, UserBehaviorRecord record) =>
{
    if (await Caller(request) is null)
    {
        return Results.Unauthorized();
    }
    Console.WriteLine($"User event: AppId {record.AppId}, UserId {record.UserId}, EventType {record.EventType}");
    events.Enqueue(record);
    return Results.Ok();
});

app.Run();

record StubUser(Guid Id, string FirstName, string LastName, string Email, List<UserRoleClaim> Roles);
