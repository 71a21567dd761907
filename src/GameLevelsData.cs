/*
 * Keeps the list of per-scene level records and moves it to and from XML with XmlSerializer. A
 * lookup by scene name adds a fresh record when none matches, but only Save writes the list to
 * savePath. Load replaces the list's contents from a TextAsset if one is given, falling back to
 * the file at savePath, and leaves the list untouched when neither yields data.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Seltemex.JumpJetRex;

[Serializable]
public class GameLevelsData
{
    /// <summary>
    /// Protected, so XmlSerializer writes neither path; only the public levelList goes into the
    /// XML.
    /// </summary>
    protected string binaryPath;
    protected string savePath = "Assets/_Scenes/LevelData.xml";

    public List<LevelData> levelList = new List<LevelData>();

    /// <summary>
    /// A new record is kept in levelList, so a second call with the same name returns that same
    /// object.
    /// </summary>
    public LevelData GetLevelByScene(string name)
    {

        foreach (var level in levelList)
        {
            if (level.scene == name)
            {
                return level;
            }
        }

        //Couldn't find level, lets create one :)
        var newLevel = new LevelData(name);
        levelList.Add(newLevel);
        return newLevel;
    }




    //Just reload from xml file
    public void Load(TextAsset xmlFile = null)
    {
        GameLevelsData data = null;

        //First, attemp to load from the XML File
        if (xmlFile)
        {
            StringReader stringReader = new StringReader(xmlFile.text);

            XmlSerializer s = new XmlSerializer(typeof(GameLevelsData));
            data = s.Deserialize(stringReader) as GameLevelsData;
            stringReader.Close();
            Debug.Log("[GameLevels] Loading from TextAsset...");
        }

        //Attempt to load from try file system
        if (data == null && File.Exists(savePath))
        {
            XmlSerializer s = new XmlSerializer(typeof(GameLevelsData));
            FileStream fs = File.Open(savePath, FileMode.Open);
            data = s.Deserialize(fs) as GameLevelsData;
            fs.Close();
            Debug.Log("[GameLevels] Loading from File System...");
        }

        // Contents are copied into this instance's list, so objects already holding this
        // GameLevelsData see the loaded levels.
        if (data != null)
        {
            levelList.Clear();
            levelList.AddRange(data.levelList);

            Debug.Log("[GameLevels] Load OK, levelCount = " + data.levelList.Count);
        }
        else
        {
            Debug.LogError("[GameLevels] Load Failed: No Level Data found");
        }


    }

    public void Save()
    {
        Debug.Log("[GameLevels] Save OK");
        XmlSerializer s = new XmlSerializer(typeof(GameLevelsData));
        FileStream fs = File.Create(savePath);
        s.Serialize(fs, this);
        fs.Close();
    }

    public void OpenXmlFile()
    {
        Application.OpenURL(Application.dataPath + "/_Scenes/LevelData.xml");
    }
}
