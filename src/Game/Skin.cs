/*
 * Skin data kept in XML; SyncProperties copies this skin's icon, material, count and name and
 * description IDs into the given skin, leaving its id and flags as they were.
 */
using System.Xml.Serialization;

namespace Game
{
  public class Skin : Subject
  {
    [XmlAttribute]
    public int id;
    [XmlAttribute]
    public bool isCraft;
    [XmlAttribute]
    public bool isNew;
    [XmlIgnore]
    public bool isUse;
    [XmlAttribute]
    public string material = string.Empty;

    public void SyncProperties(Skin inSkin)
    {
         inSkin.icon = icon;
         inSkin.material = material;
         inSkin.descID = descID;
         inSkin.count = count;
         inSkin.nameID = nameID;
         inSkin.descID = descID;
    }
  }
}
