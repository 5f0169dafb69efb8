using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads the levels and the daily challenge from Resources/Levels.xml and Resources/DailyLevel.xml.
/// </summary>
public class LevelDataManager : MonoBehaviour
{
    List<LevelData> levels;

    public LevelData DailyLevelData { get; private set; }

    void Awake()
    {
        levels = Load<List<LevelData>>("Levels");
        DailyLevelData = Load<LevelData>("DailyLevel");
    }

    /// <summary>
    /// Levels past the last one start over from the first: level n is entry (n - 1) % count.
    /// </summary>
    public LevelData GetLevelData(int level)
    {
        return levels[(level - 1) % levels.Count];
    }

    static T Load<T>(string path)
    {
        var textAsset = Resources.Load<TextAsset>(path);
        using var reader = new StringReader(textAsset.text);
        return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }
}
