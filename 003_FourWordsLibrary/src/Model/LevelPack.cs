using System.Xml.Serialization;

namespace FourWordsLibrary.Model
{
    /// <summary>
    /// Contains an array of levels.
    /// </summary>
    [XmlRoot("LevelPack")]
    public class LevelPack
    {
        /// <summary>
        /// The levels of a given LevelPack.
        /// </summary>
        [XmlElement("Level")]
        public Level[] Levels { get; set; }
    }
}
