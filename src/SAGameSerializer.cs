/*
 * Exports skill-assessment shot results as XML files under an "SA Export" folder in the app's
 * persistent data path. Serialize fills five kinds of in-memory series from the target setups: one
 * flat list of every shot's flight values, per-distance distance-to-pin lists, per-distance
 * offline lists, and one list each of per-target averages. It then writes each series to its own
 * file and calls Reset. The object can therefore be reused, and each call writes only the data
 * passed to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class SAGameSerializer 
{
    private const string SeriesName = "Series 1";
    private const string SwingStringTemplate = "Swing {0}";
    private const string ExportFolder = "SA Export";
    private const string AllShotsDataFileName = "AllShotData.xml";
    private const string AverageDTPShotsDataFileName = "SAAverageDTP.xml";
    private const string AverageOfflineShotsDataFileName = "SAAverageOffline.xml";
    private const string DTPShotsDataFileTemplate = "SADTP{0}Yards.xml";
    private const string OfflineShotsDataFileTemplate = "SAOffline{0}Yards.xml";
    
    /// <summary>
    /// Flat list with twelve Key/Value items per shot; the items carry no shot index, so shots are
    /// separated only by their order.
    /// </summary>
    private ShotsXmlData _allShotsXmlData;
    private ShotsXmlData _averageDTPXmlData;
    private ShotsXmlData _averageOfflineXmlData;
    /// <summary>
    /// Keyed by target distance rounded to whole yards; each entry becomes its own
    /// "SADTP{n}Yards.xml" file.
    /// </summary>
    private Dictionary<int, ShotsXmlData> _dtpXmlDatas;
    private Dictionary<int, ShotsXmlData> _offlineXmlDatas;

    public SAGameSerializer()
    {
        // Builds the empty series and dictionaries so the Add methods can index into them before
        // the first Serialize.
        Reset();
    }

    public void Serialize(IList<SkillAssessmentTargetSetup> gameSetups)
    {
        // Distances are rounded per setup, so setups at 49.6 and 50.4 both map to 50 and share one
        // DTP file and one offline file, with swing numbering running on across them.
        foreach (var shotSetup in gameSetups) {
            foreach (var shotData in shotSetup.Shots) {
                AddShotDataToAllShotsXml(shotData.ShotFlightData, Mathf.RoundToInt(shotSetup.Distance));
                AddDTPValue(shotData.DistanceToPin, Mathf.RoundToInt(shotSetup.Distance));
                AddOfflineValue(shotData.ShotFlightData.offline, Mathf.RoundToInt(shotSetup.Distance));
            }
            
            AddAverageDTPValue(shotSetup.AvgDistanceToPin, Mathf.RoundToInt(shotSetup.Distance));
            AddAverageOfflineValue(shotSetup.AvgOffline, Mathf.RoundToInt(shotSetup.Distance));
        }
        // Each write catches its own exceptions, so a failure on one file is logged and the
        // remaining files are still attempted.
        SerializeAllShotsData();
        SerializeDTPShotsData();
        SerializeOfflineShotsData();
        SerializeAverageDTPShotsData();
        SerializeAverageOfflineShotsData();
        // Clears the collected data after writing so the next call does not append to this batch.
        Reset();
    }
    
    private void Reset()
    {
        _allShotsXmlData = new ShotsXmlData();
        _allShotsXmlData.SeriesClass.name = SeriesName;
        _averageDTPXmlData = new ShotsXmlData();
        _averageDTPXmlData.SeriesClass.name = SeriesName;
        _averageOfflineXmlData = new ShotsXmlData();
        _averageOfflineXmlData.SeriesClass.name = SeriesName;
        // The dictionaries are reused and cleared rather than replaced once they exist.
        if (_dtpXmlDatas == null)
        {
            _dtpXmlDatas = new Dictionary<int, ShotsXmlData>();
        }
        else
        {
            _dtpXmlDatas.Clear();
        }

        if (_offlineXmlDatas == null)
        {
            _offlineXmlDatas = new Dictionary<int, ShotsXmlData>();
        }
        else
        {
            _offlineXmlDatas.Clear();
        }
    }

    private void AddShotDataToAllShotsXml(TFlightData flightData, int targetDistance)
    {
        var allShotDataList = _allShotsXmlData.SeriesClass.SeriesList;
        // Always appends exactly twelve items in this fixed order, starting with the station
        // distance, so any reader can split the list every twelve entries.
        allShotDataList.AddRange(new Item<string, float>[]
        {
            new Item<string, float>
            {
                Key = "Station",
                Value = targetDistance
            },
            new Item<string, float>
            {
                Key = "ClubHeadSpeed",
                Value = flightData.clubSpeed
            },
            new Item<string, float>
            {
                Key = "BallSpeed",
                Value = flightData.totalSpeedMPH
            },
            new Item<string, float>
            {
                Key = "LaunchAngle",
                Value = flightData.launchAngle
            },
            new Item<string, float>
            {
                Key = "Azimuth",
                Value = flightData.horizontalAngle
            },
            new Item<string, float>
            {
                Key = "SizeSpin",
                Value = flightData.sideSpin
            },
            new Item<string, float>
            {
                Key = "BackSpin",
                Value = flightData.backSpin
            },
            new Item<string, float>
            {
                Key = "TotalSpin",
                Value = flightData.totalSpin
            },
            new Item<string, float>
            {
                Key = "DescentAngle",
                Value = flightData.descentAngle
            },
            new Item<string, float>
            {
                Key = "Carry",
                Value = flightData.carry
            },
            new Item<string, float>
            {
                Key = "Offline",
                Value = flightData.offline
            },
            new Item<string, float>
            {
                Key = "PeakHeight",
                Value = flightData.maxHeight
            },
        });
    }

    private void AddDTPValue(float dtp, int targetDistance)
    {
        // Creates the series for a distance on its first shot, giving it the same series name as
        // the other files.
        if (!_dtpXmlDatas.ContainsKey(targetDistance))
        {
            var dtpData = new ShotsXmlData();
            dtpData.SeriesClass.name = SeriesName;
            _dtpXmlDatas.Add(targetDistance, dtpData);
        }

        var xmlData = _dtpXmlDatas[targetDistance];
        xmlData.SeriesClass.SeriesList.Add(new Item<string, float>
        {
            Key = string.Format(SwingStringTemplate, xmlData.SeriesClass.SeriesList.Count + 1),
            Value = dtp
        });
    }
    
    private void AddOfflineValue(float offline, int targetDistance)
    {
        if (!_offlineXmlDatas.ContainsKey(targetDistance))
        {
            var offlineData = new ShotsXmlData();
            offlineData.SeriesClass.name = SeriesName;
            _offlineXmlDatas.Add(targetDistance, offlineData);
        }

        var xmlData = _offlineXmlDatas[targetDistance];
        xmlData.SeriesClass.SeriesList.Add(new Item<string, float>
        {
            Key = string.Format(SwingStringTemplate, xmlData.SeriesClass.SeriesList.Count + 1),
            Value = offline
        });
    }
    
    private void AddAverageDTPValue(float averageDTP, int targetDistance)
    {
        // Keys are the rounded distance as text, so two setups that round to the same distance
        // produce two items with the same key.
        _averageDTPXmlData.SeriesClass.SeriesList.Add(new Item<string, float>
        {
            Key = targetDistance.ToString(),
            Value = averageDTP
        });
    }

    private void AddAverageOfflineValue(float averageOffline, int targetDistance)
    {
        _averageOfflineXmlData.SeriesClass.SeriesList.Add(new Item<string, float>
        {
            Key = targetDistance.ToString(),
            Value = averageOffline
        });
    }

    private void SerializeAllShotsData()
    {
        // The result is <persistentDataPath>/SA Export/AllShotData.xml.
        string filePath = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AllShotsDataFileName));
        SerializeShotData(_allShotsXmlData, filePath);
    }
    
    private void SerializeDTPShotsData()
    {
        // Writes one file per distinct rounded distance, for example "SADTP100Yards.xml" for the
        // 100-yard series.
        foreach (var xmlData in _dtpXmlDatas)
        {
            string dtpFileName = string.Format(DTPShotsDataFileTemplate, xmlData.Key);
            string filePath = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, dtpFileName));
            SerializeShotData(xmlData.Value, filePath);
        }
    }
    
    private void SerializeOfflineShotsData()
    {
        foreach (var xmlData in _offlineXmlDatas)
        {
            string offlineFileName = string.Format(OfflineShotsDataFileTemplate, xmlData.Key);
            string filePath = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, offlineFileName));
            SerializeShotData(xmlData.Value, filePath);
        }
    }
    
    private void SerializeAverageDTPShotsData()
    {
        string filePath = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AverageDTPShotsDataFileName));
        SerializeShotData(_averageDTPXmlData, filePath);
    }
    private void SerializeAverageOfflineShotsData()
    {
        string filePath = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AverageOfflineShotsDataFileName));
        SerializeShotData(_averageOfflineXmlData, filePath);
    }

    /// <summary>
    /// Shared writer for every export file; it creates the folder when needed and overwrites any
    /// existing file.
    /// </summary>
    private void SerializeShotData(ShotsXmlData data, string filePath)
    {
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ShotsXmlData));
            string directoryPath = Path.GetDirectoryName(filePath);
            // GetDirectoryName returns null for a root path; in that case nothing is written.
            if (directoryPath == null)
            {
                return;
            }
            if (!Directory.Exists(directoryPath)) 
            { 
                Directory.CreateDirectory(directoryPath); 
            }
            // FileMode.Create truncates an existing file, so each export replaces the previous
            // one.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                StreamWriter textWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Registering an empty prefix and namespace stops XmlSerializer from adding the
                // default xsi and xsd namespace declarations to the root element.
                ns.Add("", "");
                serializer.Serialize(textWriter, data, ns);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged with the file name and then swallowed, so the caller gets no sign
            // that a write failed.
            AppLog.LogError(string.Format("Exception during serializing {0} : {1}", Path.GetFileName(filePath), ex.Message), true);
        }
    }
}

/// <summary>
/// Generic key/value pair whose two public fields are written as child elements named "Key" and
/// "Value".
/// </summary>
public class Item<TKey,TValue> {
    [XmlElement("Key")]
    public TKey Key;
    
    [XmlElement("Value")]
    public TValue Value;
}
