/*
 * Aggregated stats of the player's vehicle and the resources it carries. SetInfo rebuilds the
 * stats from a block set, GetClone copies them for a run, and AddResource and GetCurrentCarryng
 * manage the carried resource totals. The stat fields are XmlIgnore, so only ResourceList takes
 * part in XML serialization.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
  public class Numa
  {
    [XmlIgnore]
    public float speed;
    [XmlIgnore]
    public float carrying;
    [XmlIgnore]
    public float luck;
    [XmlIgnore]
    public int health;
    [XmlIgnore]
    public int defence;
    [XmlIgnore]
    public float DPS;
    [XmlIgnore]
    public float repairSpeed;
    [XmlIgnore]
    public int collisionDamage;

    public List<Resource> ResourceList = new List<Resource>();

    public void SetInfo(BlockSet set)
    {
      ClearNumaInfo();
      // Every block adds carrying and repairSpeed. Blocks of type Dron add nothing to speed,
      // health, defence, collision damage or DPS.
      foreach(Block block in set.BlockList)
      {
      	carrying += block.carrying;
        repairSpeed += block.repairSpeed;

      	if(block.type != BlockType.Dron)
      	{
        	speed += block.speed;
        	health += block.health;
        	defence += block.defence;
        	collisionDamage += block.collisionDamage;
        	DPS += block.GetDPS();
      	}
      }
      if(set.shape != null)
      luck = set.shape.luckPercent;
    }

    public int GetCurrentCarryng()
    {
      int cur = 0;
      foreach(Resource res in ResourceList)
      {
        cur += res.count;
      }
      return cur;
    }
    
    public Resource AddResource(Resource inRes)
    {
    	Resource result = null;
    	bool isExist = false;
    	
    	foreach(Resource res in ResourceList)
    	{
      	  // A match needs both type and tier, and every matching entry gets the count. A new type
      	  // and tier pair is stored as a clone.
      	  if(res.type == inRes.type && res.tier == inRes.tier)
      	  {
            res.count += inRes.count;
            result = res;
            isExist = true;
      	  }
    	}
    	
    	if(!isExist)
    	{
      	  result = inRes.GetClone();
      	  ResourceList.Add(result);
    	}
    	return result;
    }
    
    /// <summary>
    /// ResourceList is not copied; the clone starts with an empty list.
    /// </summary>
    public Numa GetClone()
    {
    	return new Numa
    	{
        	health = health,
        	defence = defence,
        	speed = speed,
        	carrying = carrying,
        	DPS = DPS,
        	luck = luck,
        	repairSpeed = repairSpeed,
        	collisionDamage = collisionDamage,
    	};
    }
    
    public float GetSpeed()
    {
    	// A speed of 90 gives 2, the world units per second used by NumaView's movement.
    	return speed/45;
    }
    
    private void ClearNumaInfo()
    {
    	speed = 0;
    	carrying = 0;
    	health = 0;
    	defence = 0;
        luck = 0;
        DPS = 0;
        repairSpeed = 0;
        collisionDamage = 0;
    }
  }
}
