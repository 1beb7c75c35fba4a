/*
 * A buildable shape. It has catalog fields written as XML attributes, a JSON string of its parts,
 * a drawing whose UpPercent times level feeds the luck stat, and the tools needed to finish it.
 * SetParts parses the parts from partsJSONStr on demand, and SyncEditPartList and GetFullPartList
 * drop the parsed list again, so it is only temporary. SetOriginal captures the base luck that
 * SetProperties later scales, and AddNeedTool totals tool needs by tier and type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
    public class Shape : Subject
    {
        //sample for game object editor
        [XmlAttribute]
        public int id;
        //pack of drawing json(finition index)
        [XmlIgnore]
        public Drawing drawing;
        //save parts of shape for view
        [XmlIgnore]
        public Parts parts;
        [XmlAttribute]
        public int luckPercent;
        [XmlIgnore]
        public int o_luckPercent;
        [XmlAttribute]
        public int defPercent;
        [XmlAttribute]
        public int healthPercent;
        [XmlAttribute]
        public int cargoPercent;
        [XmlAttribute]
        public int speedPercent;
        //xml for work
        public string partsJSONStr = string.Empty;

        [XmlIgnore]
        public bool isUse;

        //game tools for shape
        public List<Tool> toolList = new List<Tool>();
        
        /// <summary>
        /// Shares the drawing reference but clones each tool. Of the stats, only luckPercent and
        /// o_luckPercent are copied, so the other percentages stay 0, and the parts data is not
        /// copied.
        /// </summary>
        public Shape GetClone()
        {
            return new Shape
            {
                id = this.id,
                icon = this.icon,
                prefab = this.prefab,
                nameID = this.nameID,
                descID = this.descID,
                tier = this.tier,
                drawing = this.drawing,
                isUse = this.isUse,
                toolList = this.GetCloneTools(),
                luckPercent = this.luckPercent,
                o_luckPercent = this.o_luckPercent
            };
        }

        public void SetOriginal()
        {
            o_luckPercent = luckPercent;
        }
                
        /// <summary>
        /// Copies only the id and the Subject display fields, with no stats, tools or drawing.
        /// </summary>
        public Shape GetEditClone()
        {
            return new Shape
            {
                id = this.id,
                icon = this.icon,
                prefab = this.prefab,
                nameID = this.nameID,
                descID = this.descID,
                tier = this.tier
            };
        }

        /// <summary>
        /// Copies all five percentages but not the drawing.
        /// </summary>
        public LiteShape GetLiteShape()
        {
            return new LiteShape
            {
                id = this.id,
                icon = this.icon,
                prefab = this.prefab,
                nameID = this.nameID,
                descID = this.descID,
                tier = this.tier,
                luckPercent = this.luckPercent,
                defPercent = this.defPercent,
                cargoPercent = this.cargoPercent,
                speedPercent = this.speedPercent,
                healthPercent = this.healthPercent
            };
        }

        public void SetDrawing(Drawing inDrawing)
        {
            drawing = inDrawing;
        }
                
        /// <summary>
        /// Keeps this shape's id, drawing, parts, tools and isUse; everything else comes from
        /// inShape, including o_luckPercent.
        /// </summary>
        public void SyncShape(Shape inShape)
        {
            this.icon = inShape.icon;
            this.prefab = inShape.prefab;
            this.nameID = inShape.nameID;
            this.descID = inShape.descID;
            this.tier = inShape.tier;
            
            this.luckPercent = inShape.luckPercent;
            this.o_luckPercent = inShape.o_luckPercent;
            this.defPercent = inShape.defPercent;
            this.cargoPercent = inShape.cargoPercent;
            this.speedPercent = inShape.speedPercent;
            this.healthPercent = inShape.healthPercent;
        }

        /// <summary>
        /// Builds the part list for editing. Each part in this shape's definition is replaced by
        /// the profile shape's part with the same i, if there is one, keeping that part's values;
        /// parts with no match come from the definition as they are.
        /// </summary>
        public Parts SyncEditPartList()
        {
            Parts syncParts = new Parts();
            Shape profielShape = GameManeger.Instance.currentProfile.GetEditShape(this.id);
            SetParts();
            if (parts != null)
            {
                if (profielShape != null)
                {
                    Part tmpPart = null;
                    profielShape.SetParts();
                    foreach (Part part in this.parts.PartList)
                    {
                        tmpPart = profielShape.GetPartByIndex(part.i);
                        if (tmpPart != null)
                        {
                            syncParts.PartList.Add(tmpPart);
                            // Removing the matched part means a second definition part with the
                            // same i matches the next saved part, or else falls back to the
                            // definition.
                            profielShape.parts.PartList.Remove(tmpPart);
                        }
                        else
                        {
                            syncParts.PartList.Add(part);
                        }                        
                    }
                }
                else
                {
                    foreach (Part part in this.parts.PartList)
                    {
                        syncParts.PartList.Add(part);
                    }
                }
            }
            
            // Drops the parsed list; the returned Parts holds the same Part objects.
            parts = null;
            return syncParts;
        }

        public Parts GetFullPartList()
        {
            Parts fullParts = new Parts();
            SetParts();
            // Each Part here was just parsed, so setting v to 10 doesn't touch partsJSONStr or any
            // earlier list.
            foreach (Part part in this.parts.PartList)
            {
                part.SetFullValue();
                fullParts.PartList.Add(part);
            }
            parts = null;
            return fullParts;
        }

        public void SetParts()
        {
            parts = JsonUtility.FromJson<Parts>(partsJSONStr);
        }

        /// <summary>
        /// Returns the first part whose i matches, or null when nothing is parsed or nothing
        /// matches.
        /// </summary>
        public Part GetPartByIndex(int index)
        {
            Part tmpPart = null;
            if (parts != null && parts.PartList != null && parts.PartList.Count > 0)
            {
                foreach (Part part in parts.PartList)
                {
                    if (part.i == index)
                    {
                        tmpPart = part;
                        break;
                    }
                }
            }
            return tmpPart;
        }
        
        public void AddNeedTool(int partTier, ToolType toolType, int toolCount)
        {
            // Needs for the same tier and type add up: asking for 3 and then 2 leaves one entry
            // with count 5.
            Tool tmpTool = GetToolByTier(partTier, toolType);
            if (tmpTool != null)
            {
                tmpTool.count += toolCount;
            }
            else
            {
                // A new entry is the object GetTool returns, with its count overwritten by
                // toolCount.
                tmpTool = GameManeger.Instance.currentProfile.GetTool(toolType, partTier);
                tmpTool.count = toolCount;
                toolList.Add(tmpTool);
            }
        }

        public Tool GetToolByTier(int partTier, ToolType toolType)
        {
            Tool tmpTool = null;
            foreach (Tool tool in toolList)
            {
                if(tool.type == toolType && tool.tier == partTier)
                {
                    tmpTool = tool;
                    break;
                }
            }
            return tmpTool;
        }

        public void SetProperties()
        {
            SetPropertiesByPercent(GetUpPercent());
        }

        /// <summary>
        /// The bonus grows with the level: UpPercent 5 at level 3 gives 15, and with no drawing it
        /// is 0.
        /// </summary>
        public int GetUpPercent()
        {
            int upPercent = 0;
            if (drawing != null)
            {
                upPercent = drawing.UpPercent * drawing.level;
            }
            return upPercent;
        }

        /// <summary>
        /// Returns 0 when the list is empty.
        /// </summary>
        public int GetMaxTier()
        {
            int maxTier = 0;
            foreach (Tool tool in toolList)
            {
                if (maxTier < tool.tier)
                {
                    maxTier = tool.tier;
                }
            }
            return maxTier;
        }

        private List<Tool> GetCloneTools()
        {
            List<Tool> cloneList = new List<Tool>();
            foreach (Tool tool in this.toolList)
            {
                cloneList.Add(tool.GetClone());
            }
            return cloneList;
        }

        private void SetPropertiesByPercent(int upPercent)
        {
            // Always starts from o_luckPercent, so repeated calls don't compound. o_luckPercent is
            // XmlIgnore, so a shape loaded from XML has 0 there until SetOriginal runs.
            luckPercent = (int)Common.Help.Instance.GetValueWithPercent(o_luckPercent, upPercent);
        }
    }
}
