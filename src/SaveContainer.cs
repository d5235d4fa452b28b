using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The saved games, oldest first, as the XML of Saves.data.
/// </summary>
[XmlRoot("Saves")]
public class SaveContainer
{
    [XmlElement("Save")]
    public XmlSaveDataSP[] XmlSaveDatas = new XmlSaveDataSP[0];

    public static SaveContainer Load(string path)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return (SaveContainer)new XmlSerializer(typeof(SaveContainer)).Deserialize(stream);
        }
    }
}
