/*
 * Holds one enemy block set read from XML attributes and block lists, and picks blocks for an
 * enemy's attachment points. GetRandomBlockByPoint chooses a template from the pool that matches
 * the point type. It then swaps that template for the block GameManeger has registered under the
 * same id and returns a clone, so each enemy gets its own instance. GetClone copies only the
 * scalar settings, and the clone's four block lists start empty for the caller to fill.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Common;
using UnityEngine;
using mvc;

namespace Game
{
  public class EnemyBlockSet
  {
    [XmlAttribute]
    public int id;
    [XmlAttribute]
    public bool isActive = true;
    [XmlAttribute]
    public float upOffset = 1f;
    [XmlAttribute]
    public float sideOffset = 1f;
    [XmlAttribute]
    public float upSpeed = 1f;
    [XmlAttribute]
    public float minHeightUp;
    [XmlAttribute]
    public float maxHeightUp;
    [XmlAttribute]
    public bool upFlag;

    [XmlArrayItem("Block")]
    public List<Block> BlockList = new List<Block>();
    [XmlArrayItem("Block")]
    public List<Block> BottomBlockList = new List<Block>();
    [XmlArrayItem("Block")]
    public List<Block> TopBlockList = new List<Block>();
    [XmlArrayItem("Block")]
    public List<Block> SideBlockList = new List<Block>();

    public EnemyBlockSet GetClone()
    {
      return new EnemyBlockSet
      {
         id         = this.id,
         isActive   = this.isActive,
         minHeightUp = this.minHeightUp,
         maxHeightUp = this.maxHeightUp,
         upFlag     = this.upFlag,
         upOffset   = this.upOffset,
         sideOffset = this.sideOffset,
         upSpeed    = this.upSpeed,
      };
    }

    /// <summary>
    /// Bottom and Top points draw from their own pool when it has entries and FiftyFifty returns
    /// true, and otherwise from BlockList. Center uses BlockList only. An empty pool, or any other
    /// point type, leaves the result null.
    /// </summary>
    public Block GetRandomBlockByPoint(BlockPointView point)
    {
      Block result = null;

      switch(point.type)
      {
      	case BlockPointType.Bottom:
      	   if(BottomBlockList.Count > 0 && Singleton<Help>.Instance.FiftyFifty())
      	    result = BottomBlockList[Random.Range(0, BottomBlockList.Count)];
      	  else if(BlockList.Count > 0)
      	    result = BlockList[Random.Range(0, BlockList.Count)];
      	  break;
      	case BlockPointType.Center:
      	  if(BlockList.Count > 0)
      	  result = BlockList[Random.Range(0, BlockList.Count)];
      	  break;
      	case BlockPointType.Top:
      	  if(TopBlockList.Count > 0 && Singleton<Help>.Instance.FiftyFifty())
      	    result = TopBlockList[Random.Range(0, TopBlockList.Count)];
      	  else if(BlockList.Count > 0)
      	    result = BlockList[Random.Range(0, BlockList.Count)];
      	 break;
      }
      
      if(result != null)
        {
          result = Singleton<GameManeger>.Instance.GetEnemyBlockByID(result.id);
          result = result.GetClone();
        }
      return result;
    }
  }
}
