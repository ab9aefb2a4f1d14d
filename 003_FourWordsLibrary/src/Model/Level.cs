using System;
using System.Xml.Serialization;

namespace FourWordsLibrary.Model
{
    /// <summary>
    /// A level as read from a LevelPack XML file: an Id element plus a Words array whose items are
    /// Word elements.
    /// </summary>
    public class Level
    {
        #region Properties

        /// <summary>
        /// The Id of the level
        /// </summary>
        [XmlElement("Id")]
        public String Id { get; set; }

        /// <summary>
        /// The words of the level.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Word", Type = typeof(String))]
        public String[] Words { get; set; }

        #endregion
    }
}
