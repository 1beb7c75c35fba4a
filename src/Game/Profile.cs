/*
 * Holds a player's persistent state and the operations that change it: settings, gold, resources,
 * tools, block and shape drawings, shapes, block sets, maps, languages and help counters. It is
 * written with XmlSerializer. XmlIgnore fields are not written, so after loading they hold only
 * what their initializers give them. Records are matched by key, not reference: block drawings by
 * id, block type and tier; shape drawings and shapes by id; resources and tools by type and tier.
 * Add methods merge into a match, capped at MaxCount, or store a clone, and remove methods floor
 * counts at zero; UpDrawingLevel spends costs, then refreshes the linked block or shape and
 * resyncs the block set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
    public class Profile
    {
        /// <summary>
        /// XmlAttribute writes these three volumes as attributes of the Profile element rather than
        /// as child elements.
        /// </summary>
        [XmlAttribute]
        public float masterVolume = 1f;
        [XmlAttribute]
        public float sfxVolume = 0.5f;
        [XmlAttribute]
        public float musicVolume = 0.5f;

        public int sensitivity = 5;
        public bool controlPanelView;
        public int gold;
        public bool viewEnemyDamage;
        public bool viewNumaDamage = true;
        public List<Resource> ResourceList = new List<Resource>();
        public List<Tool> ToolList = new List<Tool>();

        /// <summary>
        /// XmlArrayItem names each entry element Drawing. These are the saved block drawings, keyed
        /// by id, blockType and tier.
        /// </summary>
        [XmlArrayItem("Drawing")]
        public List<Drawing> drawingList = new List<Drawing>();
        /// <summary>
        /// Saved shape drawings, matched by id only; shapeDrawingsList below is a separate, unsaved
        /// list despite the near-identical name.
        /// </summary>
        [XmlArrayItem("Drawing")]
        public List<Drawing> shapeDrawingList = new List<Drawing>();

        [XmlArrayItem("Shape")]
        public List<Shape> shapeList = new List<Shape>();
        [XmlArrayItem("Skin")]
        public List<Skin> skinList = new List<Skin>();

        /// <summary>
        /// Not saved. GetRandomDrawing and GetRandomShapeDrawing pick from these two lists, which
        /// are distinct from drawingList and shapeDrawingList.
        /// </summary>
        [XmlIgnore]
        public List<Drawing> blockDrawingList = new List<Drawing>();
        [XmlIgnore]
        public List<Drawing> shapeDrawingsList = new List<Drawing>();

        /// <summary>
        /// Id of the set returned by GetCurrentSet; CreateFirstSet sets it to 1.
        /// </summary>
        public int currentSetID;
        [XmlArrayItem("BlockSet")]
        public List<BlockSet> blockSetList = new List<BlockSet>();

        /// <summary>
        /// Not saved. GetBlock searches these runtime lists by BlockType, and AddBlockDrawing and
        /// UpDrawingLevel update the blocks found there.
        /// </summary>
        [XmlIgnore]
        public List<Block> DronList = new List<Block>();
        [XmlIgnore]
        public List<Block> DriveBlockList = new List<Block>();
        [XmlIgnore]
        public List<Block> BlockList = new List<Block>();
        [XmlIgnore]
        public List<Block> SideLeftBlockList = new List<Block>();
        [XmlIgnore]
        public List<Block> SideRightBlockList = new List<Block>();

        /// <summary>
        /// Not saved; GetLiteShape searches it, and AddShapeDrawing and UpDrawingLevel update the
        /// entries.
        /// </summary>
        [XmlIgnore]
        public List<Shape> LiteShapeList = new List<Shape>();
        /// <summary>
        /// Must be non-null before AddOpenLevel runs, because that method calls maps.GetMap
        /// directly.
        /// </summary>
        public Maps maps;

        public int currentMapID;
        /// <summary>
        /// Not saved; only currentMapID persists.
        /// </summary>
        [XmlIgnore]
        public Map currentMap;

        public int currentLevelID;
        /// <summary>
        /// SetCurrentLevel keeps this in step with currentLevelID; only the id is saved.
        /// </summary>
        [XmlIgnore]
        public Level currentLevel;

        public Numa numa = new Numa();

        public Lang currentLang;
        public List<Lang> LangList = new List<Lang>();

        /// <summary>
        /// Not saved, so every loaded Profile starts with 7.
        /// </summary>
        [XmlIgnore]
        public int helpCount = 7;
        public int helpSwipeCount;
        public int helpResCount;
        /// <summary>
        /// The value a part's v must reach for that part to count as complete in
        /// SetEditedShapeParts.
        /// </summary>
        [XmlIgnore]
        private int maxShapeCount = 10;

        /// <summary>
        /// Returns the first language with the id. If none matches, it falls back to the first
        /// entry of LangList, and it returns null when LangList is empty.
        /// </summary>
        public Lang GetLang(int langID)
        {
            Lang lang = null;
            foreach (Lang item in LangList)
            {
                if (item.id == langID)
                {
                    lang = item;
                    break;
                }
            }
            if (lang == null && LangList.Count > 0)
            {
                lang = LangList[0];
            }
            return lang;
        }

        /// <summary>
        /// Marks the level open. Then, when the current map exists and none of its levels has the
        /// same id, it adds a GetMinClone copy to map.Levels. An unknown currentMapID leaves only
        /// isOpen changed, and a null level changes nothing.
        /// </summary>
        public void AddOpenLevel(Level inLevel)
        {
            if (inLevel != null)
            {
                inLevel.isOpen = true;
                Map map = maps.GetMap(currentMapID);
                if (map != null)
                {
                    bool isFind = false;
                    foreach (Level item in map.Levels)
                    {
                        if (item.id == inLevel.id)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        map.Levels.Add(inLevel.GetMinClone());
                    }
                }
            }
        }

        /// <summary>
        /// Merges one card into the stored drawing with the same id, blockType and tier, capping
        /// count at MaxCount; a count of 5 with MaxCount 5 stays 5. With no match it stores a clone
        /// with count 1, isCraft and isRef cleared and isNew set, and passes it to the matching
        /// runtime block through SetDrawing. Either way the caller gets GetClone of the stored
        /// drawing, not the stored instance.
        /// </summary>
        public Drawing AddBlockDrawing(Drawing inDraw)
        {
            Drawing resDraw = null;
            foreach (Drawing draw in drawingList)
            {
                if (draw.id == inDraw.id && draw.blockType == inDraw.blockType && draw.tier == inDraw.tier)
                {
                    draw.count++;
                    if (draw.count > draw.MaxCount)
                    {
                        draw.count = draw.MaxCount;
                    }
                    resDraw = draw.GetClone();
                    break;
                }
            }

            if (resDraw == null)
            {
                Drawing draw = inDraw.GetClone();
                draw.count = 1;
                draw.isCraft = false;
                draw.isRef = false;
                draw.isNew = true;
                drawingList.Add(draw);
                Block block = GetBlock(draw.blockType, draw.tier, draw.id);
                if (block != null)
                {
                    block.SetDrawing(draw);
                }
                resDraw = draw.GetClone();
            }
            return resDraw;
        }

        /// <summary>
        /// Works like AddBlockDrawing but matches by id only and leaves isCraft and isRef as
        /// cloned. A new drawing is linked to the edit shape through SetDrawing and is assigned
        /// straight to the lite shape with the same id.
        /// </summary>
        public Drawing AddShapeDrawing(Drawing inDraw)
        {
            Drawing resDraw = null;
            foreach (Drawing draw in shapeDrawingList)
            {
                if (draw.id == inDraw.id)
                {
                    draw.count++;
                    if (draw.count > draw.MaxCount)
                    {
                        draw.count = draw.MaxCount;
                    }
                    resDraw = draw.GetClone();
                    break;
                }
            }

            if (resDraw == null)
            {
                Drawing draw = inDraw.GetClone();
                draw.count = 1;
                draw.isNew = true;
                shapeDrawingList.Add(draw);
                Shape shape = GetEditShape(draw.id);
                if (shape != null)
                {
                    shape.SetDrawing(draw);
                }
                foreach (Shape item in LiteShapeList)
                {
                    if (item.id == draw.id)
                    {
                        item.drawing = draw;
                        break;
                    }
                }
                resDraw = draw.GetClone();
            }
            return resDraw;
        }

        /// <summary>
        /// Sets isCraft on the stored drawing with the same id, blockType and tier; nothing happens
        /// when none matches.
        /// </summary>
        public void SetCraftBlockDrawing(Drawing inDraw)
        {
            foreach (Drawing draw in drawingList)
            {
                if (draw.id == inDraw.id && draw.blockType == inDraw.blockType && draw.tier == inDraw.tier)
                {
                    draw.isCraft = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets isCraft on the stored shape drawing with the same id; nothing happens when none
        /// matches.
        /// </summary>
        public void SetCraftShapeDrawing(Drawing inDraw)
        {
            foreach (Drawing draw in shapeDrawingList)
            {
                if (draw.id == inDraw.id)
                {
                    draw.isCraft = true;
                    break;
                }
            }
        }

        public void SetCurrentLevel(Level level)
        {
            if (level != null)
            {
                currentLevelID = level.id;
                currentLevel = level;
            }
        }

        /// <summary>
        /// Adds inRes.count to the stored resource of the same type and tier, capped at MaxCount,
        /// so 8 plus 5 with MaxCount 10 gives 10. An unmatched resource is stored as a clone with
        /// its count as given, so the cap is not applied on the first add.
        /// </summary>
        public void AddResource(Resource inRes)
        {
            bool isFind = false;
            foreach (Resource res in ResourceList)
            {
                if (res.type == inRes.type && res.tier == inRes.tier)
                {
                    res.count = (res.count + inRes.count);
                    if (res.count > res.MaxCount)
                    {
                        res.count = res.MaxCount;
                    }
                    isFind = true;
                    break;
                }
            }

            if (!isFind)
            {
                Resource res = inRes.GetClone();
                ResourceList.Add(res);
            }
        }

        /// <summary>
        /// Subtracts from the matching resource and floors it at zero; a resource that is not
        /// stored stays absent.
        /// </summary>
        public void RemoveResource(ResourceType type, int tier, int count)
        {
            foreach (Resource res in ResourceList)
            {
                if (res.type == type && res.tier == tier)
                {
                    res.count = res.count - count;
                    if (res.count < 0)
                    {
                        res.count = 0;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same merge, cap and clone rules as AddResource, keyed by tool type and tier.
        /// </summary>
        public void AddTool(Tool inTool)
        {
            bool isFind = false;
            foreach (Tool tool in ToolList)
            {
                if (tool.type == inTool.type && tool.tier == inTool.tier)
                {
                    tool.count += inTool.count;
                    if (tool.count > tool.MaxCount)
                    {
                        tool.count = tool.MaxCount;
                    }
                    isFind = true;
                    break;
                }
            }

            if (!isFind)
            {
                Tool tool = inTool.GetClone();
                ToolList.Add(tool);
            }
        }

        /// <summary>
        /// Keeps shapeList in step with an edited shape matched by id. If a match exists and the
        /// incoming drawing is crafted, the match is removed; otherwise its partsJSONStr is
        /// replaced. With no match, an edit clone is added only when the drawing exists and is not
        /// crafted, so a shape with a null drawing is never newly stored.
        /// </summary>
        public void AddShape(Shape inShape)
        {
            bool isFind = false;
            foreach (Shape shape in shapeList)
            {
                if (shape.id == inShape.id)
                {
                    if (inShape.drawing != null && inShape.drawing.isCraft)
                    {
                        shapeList.Remove(shape);
                    }
                    else
                    {
                        shape.partsJSONStr = inShape.partsJSONStr;
                    }
                    isFind = true;
                    break;
                }
            }

            if (!isFind && inShape.drawing != null && !inShape.drawing.isCraft)
            {
                Shape shape = inShape.GetEditClone();
                shape.partsJSONStr = inShape.partsJSONStr;
                shapeList.Add(shape);
            }
        }

        /// <summary>
        /// Subtracts from the matching tool and floors it at zero; SetToolCount replaces the count
        /// instead.
        /// </summary>
        public void RemoveTool(ToolType type, int tier, int count)
        {
            foreach (Tool tool in ToolList)
            {
                if (tool.type == type && tool.tier == tier)
                {
                    tool.count = tool.count - count;
                    if (tool.count < 0)
                    {
                        tool.count = 0;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Overwrites the matching tool's count, clamped to at least zero. It adds no tool when
        /// none matches and does not apply MaxCount.
        /// </summary>
        public void SetToolCount(Tool inTool)
        {
            foreach (Tool tool in ToolList)
            {
                if (tool.type == inTool.type && tool.tier == inTool.tier)
                {
                    tool.count = inTool.count;
                    if (tool.count < 0)
                    {
                        tool.count = 0;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// When no set has currentSetID, a new set with that id is created and stored. It is seeded
        /// with a copy of the block at index 1 of set 1, so set 1 must already exist.
        /// </summary>
        public BlockSet GetCurrentSet()
        {
            BlockSet bSet = GetSetByID(currentSetID);
            if (bSet == null)
            {
                bSet = new BlockSet();
                bSet.id = currentSetID;
                bSet.BlockList.Add(GetSetByID(1).GetBlockByIndex(1).GetClone());
                blockSetList.Add(bSet);
            }
            return bSet;
        }

        /// <summary>
        /// Builds set 1 from the given blocks, storing the block instances themselves, and makes it
        /// current; null or empty input changes nothing.
        /// </summary>
        public void CreateFirstSet(List<Block> blocks)
        {
            if (blocks != null && blocks.Count > 0)
            {
                BlockSet bSet = new BlockSet();
                currentSetID = 1;
                bSet.id = 1;
                foreach (Block item in blocks)
                {
                    bSet.BlockList.Add(item);
                }
                blockSetList.Add(bSet);
            }
        }

        /// <summary>
        /// Linear search by id; returns null when no set has the id.
        /// </summary>
        public BlockSet GetSetByID(int id)
        {
            BlockSet blockSet = null;
            if (blockSetList.Count > 0)
            {
                foreach (BlockSet item in blockSetList)
                {
                    if (item.id == id)
                    {
                        blockSet = item;
                        break;
                    }
                }
            }
            return blockSet;
        }

        /// <summary>
        /// Returns the stored instance from shapeList, so edits to it change the profile; returns
        /// null when absent.
        /// </summary>
        public Shape GetEditShape(int id)
        {
            Shape resShape = null;
            if (shapeList.Count > 0)
            {
                foreach (Shape shape in shapeList)
                {
                    if (shape.id == id)
                    {
                        resShape = shape;
                        break;
                    }
                }
            }
            return resShape;
        }

        /// <summary>
        /// Picks the runtime list for the block type and searches it by id and tier; the Enemy,
        /// Shape and None types return null.
        /// </summary>
        public Block GetBlock(BlockType type, int tier, int id)
        {
            Block resBlock = null;
            switch (type)
            {
                case BlockType.Block:
                    resBlock = GetBlock(id, tier, BlockList);
                    break;
                case BlockType.SideBlockLeft:
                    resBlock = GetBlock(id, tier, SideLeftBlockList);
                    break;
                case BlockType.SideBlockRight:
                    resBlock = GetBlock(id, tier, SideRightBlockList);
                    break;
                case BlockType.DriveBlock:
                    resBlock = GetBlock(id, tier, DriveBlockList);
                    break;
                case BlockType.Dron:
                    resBlock = GetBlock(id, tier, DronList);
                    break;
                default:
                    break;
            }
            return resBlock;
        }

        /// <summary>
        /// Performs the same search over shapeList as GetEditShape.
        /// </summary>
        public Shape GetShape(int id)
        {
            Shape resShape = null;
            if (shapeList != null && shapeList.Count > 0)
            {
                foreach (Shape shape in shapeList)
                {
                    if (shape.id == id)
                    {
                        resShape = shape;
                        break;
                    }

                }
            }
            return resShape;
        }

        /// <summary>
        /// Searches LiteShapeList by id; returns null when that list is empty or has no match.
        /// </summary>
        public Shape GetLiteShape(int id)
        {
            Shape resShape = null;
            if (shapeList != null && LiteShapeList.Count > 0)
            {
                foreach (Shape shape in LiteShapeList)
                {
                    if (shape.id == id)
                    {
                        resShape = shape;
                        break;
                    }
                }
            }
            return resShape;
        }
        /// <summary>
        /// Returns true when any block in any set has the same id, type and tier. The inner break
        /// only leaves the current set, so the flag is checked to stop the outer loop as well.
        /// </summary>
        public bool IsBlockSetReferenced(Block inBlock)
        {
            bool isFind = false;
            foreach (BlockSet bSet in blockSetList)
            {
                foreach (Block block in bSet.BlockList)
                {
                    if (inBlock.id == block.id  && inBlock.type == block.type && inBlock.tier == block.tier)
                    {
                        isFind = true;
                        break;
                    }
                }
                if (isFind)
                {
                    break;
                }
            }
            return isFind;
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so randID lies between 0 and Count-1;
        /// blockDrawingList must hold at least one drawing.
        /// </summary>
        public Drawing GetRandomDrawing()
        {
            Drawing resDrawing = null;
            int randID = UnityEngine.Random.Range(0, blockDrawingList.Count);
            resDrawing = blockDrawingList[randID];
            return resDrawing;
        }

        /// <summary>
        /// Works like GetRandomDrawing over shapeDrawingsList, which must also be non-empty.
        /// </summary>
        public Drawing GetRandomShapeDrawing()
        {
            Drawing resDrawing = null;
            int randID = UnityEngine.Random.Range(0, shapeDrawingsList.Count);
            resDrawing = shapeDrawingsList[randID];
            return resDrawing;
        }

        /// <summary>
        /// Returns the stored drawing itself, not a clone, or null when absent.
        /// </summary>
        public Drawing GetExistDrawing(BlockType blockType, int blockID, int tier)
        {
            Drawing resDraw = null;
            foreach (Drawing draw in drawingList)
            {
                if (draw.id == blockID && draw.blockType == blockType && draw.tier == tier)
                {
                    resDraw = draw;
                    break;
                }
            }
            return resDraw;
        }
        /// <summary>
        /// Adds with no upper cap; RemoveGold floors the balance at zero, so removing 30 from 20
        /// leaves 0.
        /// </summary>
        public void AddGold(int goldCount)
        {
            gold = gold + goldCount;
        }

        public void RemoveGold(int goldCount)
        {
            gold = gold - goldCount;
            if (gold < 0)
            {
                gold = 0;
            }
        }

        /// <summary>
        /// Returns GetClone of the match rather than the stored record, or null; counts are changed
        /// through AddResource and RemoveResource.
        /// </summary>
        public Resource GetResource(ResourceType type, int tier)
        {
            Resource hisRes = null;
            foreach (Resource res in ResourceList)
            {
                if (res.type == type && res.tier == tier)
                {
                    hisRes = res.GetClone();
                    break;
                }
            }
            return hisRes;
        }

        /// <summary>
        /// Returns GetClone of the tool matching type and tier, or null; counts are changed through
        /// AddTool, RemoveTool and SetToolCount.
        /// </summary>
        public Tool GetTool(ToolType type, int tier)
        {
            Tool hisTool = null;
            foreach (Tool tool in ToolList)
            {
                if (tool.type == type && tool.tier == tier)
                {
                    hisTool = tool.GetClone();
                    break;
                }
            }
            return hisTool;
        }

        /// <summary>
        /// Finds the stored drawing with the same id, blockType and tier and levels it through
        /// UpDrawingLevel. It returns true whenever a match exists, even when the drawing is
        /// already at MaxLevelUp and nothing changes.
        /// </summary>
        public bool SetDrawingLevel(Drawing inDraw)
        {
            bool isUp = false;
            if (inDraw != null)
            {
                Drawing draw = null;
                foreach (Drawing item in drawingList)
                {
                    if (item.id == inDraw.id && item.blockType == inDraw.blockType && item.tier == inDraw.tier)
                    {
                        draw = item;
                        break;
                    }
                }

                if (draw != null)
                {
                    UpDrawingLevel(draw);
                    isUp = true;
                }
            }
            return isUp;
        }

        /// <summary>
        /// Shape-drawing counterpart of SetDrawingLevel; it searches shapeDrawingList by id only.
        /// </summary>
        public bool SetShapeDrawingLevel(Drawing inDraw)
        {
            bool isUp = false;
            if (inDraw != null)
            {
                Drawing draw = null;
                foreach (Drawing item in shapeDrawingList)
                {
                    if (item.id == inDraw.id)
                    {
                        draw = item;
                        break;
                    }
                }

                if (draw != null)
                {
                    UpDrawingLevel(draw);
                    isUp = true;
                }
            }
            return isUp;
        }

        /// <summary>
        /// Keeps parts with v above 0 and counts parts with v of at least maxShapeCount. The shape
        /// counts as crafted only when that count equals the full original part count, including
        /// parts with v of 0 or below. For example, v values 10, 12 and 10 give 3 of 3, so the
        /// drawing is crafted and AddShape then drops the edit shape. Values 10, 0 and 5 give 1 of
        /// 3, so partsJSONStr becomes the JSON of the two kept parts. inShape.parts must be
        /// non-null.
        /// </summary>
        public void SetEditedShapeParts(Shape inShape)
        {
            if (inShape != null)
            {
                int count = 0;
                Parts parts = new Parts();

                foreach (Part part in inShape.parts.PartList)
                {
                    if (part.v > 0)
                    {
                        parts.PartList.Add(part);
                        if (part.v >= maxShapeCount)
                        {
                            count++;
                        }
                    }
                }
                // In this branch inShape.drawing is written directly, so it must be non-null, and
                // partsJSONStr keeps its previous value.
                if (inShape.parts.PartList.Count == count)
                {
                    inShape.drawing.isCraft = true;
                    SetCraftShapeDrawing(inShape.drawing);
                }
                else
                {
                    inShape.partsJSONStr = JsonUtility.ToJson(parts);
                }
                AddShape(inShape);
            }
        }

        /// <summary>
        /// Acts only while level is below MaxLevelUp. It reads the card, gold and tool costs using
        /// the level before UpLevel raises it. Each cost is subtracted without checking what the
        /// player holds, and each remover floors the balance at zero. Afterwards the lite shape or
        /// runtime block with the drawing's id recomputes its properties.
        /// </summary>
        private void UpDrawingLevel(Drawing drawing)
        {
            if (drawing != null)
            {
                if (drawing.level < drawing.MaxLevelUp)
                {
                    drawing.count = drawing.count - drawing.GetNextLevelCount();
                    if (drawing.count < 0)
                    {
                        drawing.count = 0;
                    }
                    RemoveGold(drawing.GetNextGoldCount(drawing.level, drawing.tier));
                    Tool requared = drawing.GetNextTool(drawing.level, drawing.tier);

                    // The tool removed is always of type Normal, at the tier that GetNextTool
                    // returns; the type on requared is not read.
                    RemoveTool(ToolType.Normal, requared.tier, requared.count);
                    drawing.UpLevel();

                    if (drawing.blockType == BlockType.Shape)
                    {
                        Shape resShape = GetLiteShape(drawing.id);
                        if (resShape != null)
                        {
                            resShape.SetProperties();
                        }
                    }
                    else
                    {
                        Block block = GetBlock(drawing.blockType, drawing.tier, drawing.id);
                        if (block != null)
                        {
                            block.SetProperties();
                        }
                    }
                    // Runs after every successful level-up, for blocks and shapes alike.
                    Common.Singleton<GameManeger>.Instance.SyncBlockSet();
                }
            }
        }

        /// <summary>
        /// Matches id and tier only, because the chosen list already fixes the block type.
        /// </summary>
        private Block GetBlock(int ID, int tier, List<Block> list)
        {
            Block block = null;
            if (list != null && list.Count > 0)
            {
                foreach (Block b in list)
                {
                    if (b.id == ID && b.tier == tier)
                    {
                        block = b;
                        break;
                    }
                }
            }
            return block;
        }
    }
}
