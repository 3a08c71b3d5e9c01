// Stands in for the front end: each input line is a JSON array, a Bridge method's name then its
// string arguments, e.g. ["ProfileAdd","Work"]; each result is printed as JSON, one line each.
using System.Text.Json;

string line;
while ((line = Console.ReadLine()) != null)
{
    var call = JsonSerializer.Deserialize<string[]>(line);
    var method = typeof(Bridge.Lib.Bridge).GetMethod(call[0]);
    Console.WriteLine(method?.Invoke(null, call[1..]) ?? $"No Bridge method '{call[0]}'");
}
