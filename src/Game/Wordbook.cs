/*
 * Defines the XML form of a localized text table: a list of languages and a list of texts, where
 * each text holds one string per language id and a lookup falls back to the text's first entry.
 */
namespace Game
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using UnityEngine;

    public class Wordbook
    {
        // Fields
        [XmlArrayItem("Lang")]
        public List<Lang> LangList = new List<Lang>();
        [XmlArrayItem("Text")]
        public List<WordText> textList = new List<WordText>();
    }

    public class WordText
    {
        // Fields
        [XmlAttribute]
        public int id;
        [XmlArrayItem("LangText")]
        public List<LangText> TextList = new List<LangText>();

        // Methods
        public LangText GetTextLang(int langID)
        {
            // Returns the first entry whose id equals langID, otherwise the first entry, and null
            // only when TextList is empty; for example, entries with ids 1 and 2, asked for 3,
            // return the id 1 entry.
            LangText text = null;
            foreach (LangText langText in this.TextList)
            {
                if (langText.id == langID)
                {
                    text = langText;
                    break;
                }
            }
            if ((text == null) && (this.TextList.Count > 0))
            {
                text = this.TextList[0];
            }
            return text;
        }
    }

    public class Lang
    {
        // Fields
        [XmlAttribute]
        public int id;
        /// <summary>
        /// The font is left out of the XML and must be set at runtime with SetFont; GetFont returns
        /// null until then.
        /// </summary>
        [XmlIgnore]
        private Font font;
        [XmlAttribute]
        public Common.TextDirection dir;
        [XmlAttribute]
        public string name = string.Empty;
        [XmlAttribute]
        public string fontName = string.Empty;

        // Methods
        public void SetFont(Font inFont)
        {
            this.font = inFont;
        }

        public Font GetFont()
        {
            return this.font;
        }
    }

    public class LangText
    {
        // Fields
        [XmlAttribute]
        public int id;
        [XmlText]
        public string text = string.Empty;
    }
}
