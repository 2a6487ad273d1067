using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using MySqlConnector;

namespace GalvaTia.Tests;

/// <summary>The ReturnObject a service answers, with Data parsed from its JSON text.</summary>
public record Reply(JsonNode? Data, int Status, string? ErrMsg)
{
    public JsonArray Rows => Data as JsonArray ?? new JsonArray();
}

/// <summary>Posts JSON to the running service (GALVATIA_URL, else http://127.0.0.1:8080/), as its clients do.</summary>
public static class Api
{
    static readonly HttpClient Client = new()
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("GALVATIA_URL") ?? "http://127.0.0.1:8080/"),
    };

    /// <summary>Posts body as JSON; a string body is posted as it is (e.g. an empty body).</summary>
    public static async Task<Reply> Post(string service, string operation, object body)
    {
        var content = new StringContent(body as string ?? JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        using var response = await Client.PostAsync($"{service}.svc/{operation}", content);
        response.EnsureSuccessStatusCode();
        var reply = JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
        var data = (string?)reply["Data"];
        return new Reply(string.IsNullOrEmpty(data) ? null : JsonNode.Parse(data),
            (int)reply["Status"]!, (string?)reply["ErrMsg"]);
    }

    /// <summary>Posts to an operation that forces Status 0 (submit, cancel, delete, ...): the verdict is the first row's Status and ErrMsg.</summary>
    public static async Task<Reply> PostVerdict(string service, string operation, object body)
    {
        var r = await Post(service, operation, body);
        return new Reply(r.Data, (int)r.Rows[0]!["Status"]!, (string?)r.Rows[0]!["ErrMsg"]);
    }

    /// <summary>Posts to a report operation, which answers its rows as bare JSON.</summary>
    public static async Task<JsonArray> PostReport(string service, string operation, object body)
    {
        var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        using var response = await Client.PostAsync($"{service}.svc/{operation}", content);
        response.EnsureSuccessStatusCode();
        return (JsonArray)JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
    }

    /// <summary>A text longer than any name, code or user column: the database refuses it.</summary>
    public static readonly string TooLong = new('x', 300);

    /// <summary>A failure answers Status -1 with the reason, not a reply that looks like success.</summary>
    public static void Failed(Reply r)
    {
        Xunit.Assert.Equal(-1, r.Status);
        Xunit.Assert.False(string.IsNullOrEmpty(r.ErrMsg));
    }

    /// <summary>A short text that no other test run uses, for codes and names.</summary>
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();

    /// <summary>Reads one value from the service's database, as a reader outside the service would (e.g. of a mail).</summary>
    public static async Task<object?> DbScalar(string sql, params (string Name, object Value)[] parameters)
    {
        await using var connection = new MySqlConnection(
            Environment.GetEnvironmentVariable("GALVATIA_DB") ?? "Server=localhost;Database=galvatia;User ID=galvatia;Password=galvatia");
        await connection.OpenAsync();
        await using var command = new MySqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        return await command.ExecuteScalarAsync();
    }
}
