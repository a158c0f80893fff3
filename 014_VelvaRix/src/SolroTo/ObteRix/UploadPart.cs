/*
 * Describes one part for the checkpoint XML: its number, offset, size and whether it completed,
 * each stored as an element of the same name.
 */
using System.Xml.Serialization;

namespace SolroTo.ObteRix
{
    [XmlRoot("UploadPart")]
    public class UploadPart
    {
        [XmlElement("PartNumber")] public int PartNumber { get; set; }
        [XmlElement("Offset")] public long Offset { get; set; }
        [XmlElement("Size")] public long Size { get; set; }
        [XmlElement("IsCompleted")] public bool IsCompleted { get; set; }
    }
}
