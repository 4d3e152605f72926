// Stands in for Easy Save 2 (global ES2): each identifier is a real file under
// Application.persistentDataPath ("<id>.es2") holding the value as JSON (public fields included).
// Loading a missing identifier throws, as Easy Save does.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

    private static string PathOf(string identifier)
    {
        return Path.Combine(Application.persistentDataPath, identifier + ".es2");
    }

    public static void Save<T>(T param, string identifier)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(param, Options));
    }

    public static void Save<TKey, TValue>(Dictionary<TKey, TValue> param, string identifier)
    {
        Save<Dictionary<TKey, TValue>>(param, identifier);
    }

    public static T Load<T>(string identifier)
    {
        return JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(identifier)), Options);
    }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier)
    {
        return Load<Dictionary<TKey, TValue>>(identifier);
    }

    public static bool Exists(string identifier)
    {
        return File.Exists(PathOf(identifier));
    }

    public static void Delete(string identifier)
    {
        File.Delete(PathOf(identifier));
    }
}
