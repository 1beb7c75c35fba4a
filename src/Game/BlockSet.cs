/*
 * Holds one set's XML data: the id as an attribute, a shape, a motor, and list entries named
 * Block.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
    public class BlockSet
    {
        [XmlAttribute]
        public int id;
        public Shape shape;
        public Block motor;
        [XmlArrayItem("Block")]
        public List<Block> BlockList = new List<Block>();

        /// <summary>
        /// Returns the first block whose slot index matches, or null.
        /// </summary>
        public Block GetBlockByIndex(int index)
        {
            Block block = null;
            foreach (Block item in BlockList)
            {
                if(item.index == index)
                {
                    block = item;
                    break;
                }
            }
            return block;
        }
    }
}
