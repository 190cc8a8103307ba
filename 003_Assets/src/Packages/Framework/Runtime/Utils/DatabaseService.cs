/*
 * Keeps one play record per video id in a dictionary. The dictionary is loaded from
 * play_records.json in the persistent data folder when the single instance is first created. Every
 * CreateRecord writes the whole dictionary back to that file.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// The local play records (video id -> episode and position), kept in a JSON file in the persistent data folder.
public class DatabaseService
{
    public class PlayRecord
    {
        public string Id;
        public string EpisodeId;
        public float PlayedTime;
        public string GetEpisodeId() => EpisodeId;
    }

    private static DatabaseService _database;
    private readonly Dictionary<string, PlayRecord> _records;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "play_records.json");

    private DatabaseService()
    {
        _records = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, PlayRecord>>(File.ReadAllText(FilePath)) : null;
        // A file holding JSON null gives a null dictionary, so that case starts empty just as a
        // missing file does.
        _records ??= new Dictionary<string, PlayRecord>();
    }

    public static void CreateDatabase() => _database ??= new DatabaseService();

    public static DatabaseService GetDataBase()
    {
        CreateDatabase();
        return _database;
    }

    public void CreateRecord(string id, string mediaId, float position)
    {
        if (id == null) return;
        // A new record for the same id replaces the old one.
        _records[id] = new PlayRecord { Id = id, EpisodeId = mediaId, PlayedTime = position };
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(_records));
    }

    public PlayRecord GetRecord(string id) => id != null && _records.TryGetValue(id, out var record) ? record : null;
}
