/*
 * XML root of the game catalog, with one list each for resources, tools, drops, shapes, tiers,
 * skins and several block groups. The block lists all use Block as their item name but stay apart
 * under their own array elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
    public class Subjects
    {
        [XmlArrayItem("Resource")]
        public List<Resource> ResourceList = new List<Resource>();
        [XmlArrayItem("Tool")]
        public List<Tool> ToolList = new List<Tool>();
        [XmlArrayItem("Drop")]
        public List<Drop> DropList = new List<Drop>();
        [XmlArrayItem("Block")]
        public List<Block> DronList = new List<Block>();
        [XmlArrayItem("Block")]
        public List<Block> DriveBlockList = new List<Block>();
        [XmlArrayItem("Block")]
        public List<Block> BlockList = new List<Block>();
        [XmlArrayItem("Block")]
        public List<Block> SideLeftBlockList = new List<Block>();
        [XmlArrayItem("Block")]
        public List<Block> SideRightBlockList = new List<Block>();
        [XmlArrayItem("Shape")]
        public List<Shape> ShapeList = new List<Shape>();
        [XmlArrayItem("Tier")]
        public List<Tier> TierList = new List<Tier>();
        [XmlArrayItem("Block")]
        public List<Block> EnemyBlockList = new List<Block>();
        [XmlArrayItem("Skin")]
        public List<Skin> SkinList = new List<Skin>();

        /// <summary>
        /// Returns up to two blocks: the first drive block and the first plain block. Either list
        /// is skipped when it is null or empty, so the result holds 0, 1 or 2 entries.
        /// </summary>
        public List<Block> GetDefaultBlocks()
        {
            List<Block> tmpBlockList = new List<Block>();
            if (DriveBlockList != null && DriveBlockList.Count > 0)
            {
                tmpBlockList.Add(DriveBlockList[0]);
            }
            if (BlockList != null && BlockList.Count > 0)
            {
                tmpBlockList.Add(BlockList[0]);
            }
            return tmpBlockList;
        }
    }
}
