// Stand-in for the game's backend, not the real server: a plain replacement written for this project
// from what the game's scripts send and read. It listens on http://localhost:3000/api/users; users,
// tokens and progress live in memory and are gone when it stops. Tokens are random strings, not signed.
using System.Security.Cryptography;

WebApplication app = Backend.Create("http://localhost:3000");
Console.WriteLine("Backend stand-in at http://localhost:3000/api/users (Ctrl+C ends it)");
app.Run();

public static class Backend
{
    class User
    {
        public int Id;
        public string Username, Email, Password;
        public int CurrentLevel, BadgesEarned;
        public float Wpm;
        public string LastUpdated = "";
    }

    record Credentials(string username, string email, string password);
    record Progress(int currentLevel, int badgesEarned, float wpm);

    public static WebApplication Create(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        List<User> users = new List<User>();
        Dictionary<string, User> tokens = new Dictionary<string, User>();

        string Issue(User user)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            tokens[token] = user;
            return token;
        }

        // Runs the action for the user that the "Authorization: Bearer <token>" header names, else 401.
        IResult WithUser(HttpRequest request, Func<User, IResult> action)
        {
            string header = request.Headers.Authorization.ToString();
            lock (users)
            {
                if (header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out User user)) return action(user);
            }
            return Results.Json(new { success = false, error = "Token inválido o ausente" }, statusCode: 401);
        }

        app.MapPost("/api/users/register", (Credentials body) =>
        {
            lock (users)
            {
                if (string.IsNullOrEmpty(body.username) || string.IsNullOrEmpty(body.email) || string.IsNullOrEmpty(body.password))
                {
                    return Results.BadRequest(new { success = false, error = "Faltan el nombre, el email o la contraseña" });
                }
                if (users.Any(user => user.Email == body.email))
                {
                    return Results.BadRequest(new { success = false, error = "El email ya está registrado" });
                }
                User created = new User { Id = users.Count + 1, Username = body.username, Email = body.email, Password = body.password };
                users.Add(created);
                return Results.Ok(new { success = true, data = new { message = "Usuario registrado", userId = created.Id, token = Issue(created) } });
            }
        });

        app.MapPost("/api/users/login", (Credentials body) =>
        {
            lock (users)
            {
                User user = users.FirstOrDefault(u => u.Email == body.email && u.Password == body.password);
                if (user == null)
                {
                    return Results.Json(new { success = false, data = new { message = "Email o contraseña incorrectos" } }, statusCode: 401);
                }
                return Results.Ok(new { success = true, data = new { message = "Inicio de sesión exitoso", token = Issue(user) } });
            }
        });

        app.MapGet("/api/users/user", (HttpRequest request) => WithUser(request, user =>
            Results.Ok(new { success = true, data = new { username = user.Username, email = user.Email } })));

        app.MapGet("/api/users/userprogress", (HttpRequest request) => WithUser(request, user =>
            Results.Ok(new { success = true, data = new { currentLevel = user.CurrentLevel, badgesEarned = user.BadgesEarned, wpm = user.Wpm, lastUpdated = user.LastUpdated } })));

        app.MapPost("/api/users/userprogress", (HttpRequest request, Progress body) => WithUser(request, user =>
        {
            user.CurrentLevel = body.currentLevel;
            user.BadgesEarned = body.badgesEarned;
            user.Wpm = body.wpm;
            user.LastUpdated = DateTime.UtcNow.ToString("o");
            return Results.Ok(new { success = true, data = new { message = "Progreso actualizado" } });
        }));

        return app;
    }
}
