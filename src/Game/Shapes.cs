/*
 * XML list of Shape entries, each written as a Shape element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
    public class Shapes
    {
        [XmlArrayItem("Shape")]
        public List<Shape> ShapeList = new List<Shape>();
    }
}
