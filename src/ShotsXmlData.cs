using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root of one chart-data file of the skill-assessment export: one named series of key/value
/// items, written as &lt;ShotsXmlData&gt;&lt;Series name="..."&gt;&lt;Item&gt;&lt;Key/&gt;&lt;Value/&gt;&lt;/Item&gt;...
/// </summary>
public class ShotsXmlData
{
    [XmlElement("Series")]
    public Series SeriesClass;

    public ShotsXmlData()
    {
        SeriesClass = new Series();
    }

    public class Series
    {
        [XmlAttribute("name")]
        public string name;

        [XmlElement("Item")]
        public List<Item<string, float>> SeriesList = new List<Item<string, float>>();
    }
}
