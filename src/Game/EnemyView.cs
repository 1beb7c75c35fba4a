/*
 * Base behaviour for an enemy in a tunnel, tying an Enemy data object to its block attachment
 * points. SetInfo builds a per-enemy block set from the GameManeger template through
 * SetBlocksBySet, hangs the chosen blocks on blockPoints and passes the set to the enemy.
 * SetTunnelPosition comes after that, so subclasses can read Set there. SetState turns the actor
 * state into a block animation state. Damage lowers enemy.health until OnDead plays sound and
 * effects and destroys the object, and CheckTarget finds a target inside enemy.radius for
 * subclasses to chase.
 */
using Common;
using mvc;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
  public class EnemyView : View, IDamage, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
  {
    public Enemy enemy;
    public LayerMask targetMask;
    public ActorState state;
    public BlockPointView[] blockPoints;
    public GameObject damagePanel;
    public GameObject deathEffect;
    public GameObject[] deathEffects;
    public AudioClip[] deadSound;
    /// <summary>
    /// Handle of the running coroutine; SetInfo passes it to EndCourotine before rebuilding the
    /// enemy.
    /// </summary>
    [HideInInspector]public Coroutine lastRoutine;
    /// <summary>
    /// Set before entering Wait so that a subclass's Update starts its waiting routine once, and
    /// then cleared there.
    /// </summary>
    [HideInInspector]public bool isStartWait;

    /// <summary>
    /// Offset kept between this enemy and its target; FlyEnemyView subtracts it from the target
    /// position while attacking.
    /// </summary>
    private Vector3 followDistance = Vector3.zero;
    private Transform target;
    private Transform _transform;
    private EnemyBlockSet set;
    private TunnelView tunnelView;
    /// <summary>
    /// One Damage instance reused by every GetCollisionDamage call.
    /// </summary>
    private Damage damage = new Damage();
    private bool isClicable = false;

    #region Properties
    public Transform _Transform
    {
    	get
    	{
      	  return _transform;
      	}
    }

    public TunnelView TunnelView
    {
    	get
    	{
      	  return tunnelView;
      	}
    	
    	set
    	{
      	  tunnelView = value;
      	}
    }

    public EnemyBlockSet Set
    {
    	get
    	{
      	  return set;
      	}
    	
    	set
    	{
      	  set = value;
      	}
    }

    public Transform Target
    {
    	get
    	{
      	  return target;
      	}
    }

    public Vector3 FollowDistance
    {
    	get
    	{
      	  return followDistance;
      	}
    	
    	set
    	{
      	  followDistance = value;
      	}
    }
    #endregion

    private void Awake()
    {
      _transform = transform;
    }

    public void SetInfo(Enemy inEnemy)
    {
      EndCourotine(lastRoutine);
         if(inEnemy != null)
         {
         	enemy = inEnemy;
            // SetBlocksBySet stores the shared template in set for a moment. This assignment
            // replaces it with the returned clone, or with null when the enemy has no usable block
            // set.
            set = SetBlocksBySet();
            enemy.SetInfo(set);
        }
    }

    public virtual void SetTunnelPosition(Vector3 position, Quaternion rotation, TunnelView inTunnelView)
    {
      tunnelView = inTunnelView;
      _transform.position = position;
      _transform.rotation = rotation;
      SetBlockForwardDir();
    }

    #region IDamage implementation
    /// <summary>
    /// The damage popup appears before health drops. Health at or below zero, such as 5 health hit
    /// for 7, leads to OnDead.
    /// </summary>
    public virtual void OnDamage(Damage inDamage)
    {
      ViewDamage(inDamage);
      
      enemy.health -= inDamage.value;
      if(enemy.health <= 0)
        OnDead();
    }
    #endregion

    public virtual void OnDead()
    {
      if(deadSound != null && deadSound.Length > 0)
      	Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound(deadSound[Random.Range(0, deadSound.Length)], _transform.position);

         // Each effect is spawned one unit above the enemy, rotated -90 degrees about x, under
         // tempFolder, and removed after this many seconds.
         float destroyDelay = 3f;
      if(deathEffects != null && deathEffects.Length > 0)
      {
      	foreach(GameObject effectPrefab in deathEffects)
        {
          GameObject effect = Instantiate(effectPrefab, _transform.position + Vector3.up, Quaternion.Euler(-90, 0, 0), Singleton<GameManeger>.Instance.mainApp.tempFolder);
          Destroy(effect, destroyDelay);
        }
      }
      // The enemy object is destroyed at once; the effects live on separately under tempFolder.
      DestroyEnemy();
    }

    public virtual void OnSetInfo(){}

    public void SetClickable(bool inIsClick)
    {
      isClicable = inIsClick;
    }

    public void SetState(ActorState inState)
    {
      state = inState;
      // Attack and Search both map to InAttack, and Stand, Down, None, Wait and Open map to
      // InIdle. States not listed, such as Up, leave the blocks unchanged.
      switch(state)
      {
      	case ActorState.Move:
      	  SetAllBlockState(BlockState.InRun);
          break;
          case ActorState.Jump:
          SetAllBlockState(BlockState.InJump);
          break;
          case ActorState.Stand:
          SetAllBlockState(BlockState.InIdle);
          break;
          case ActorState.Down:
          SetAllBlockState(BlockState.InIdle);
          break;
          case ActorState.View:
          SetAllBlockState(BlockState.InView);
          break;
          case ActorState.Travel:
          SetAllBlockState(BlockState.InTravel);
          break;
          case ActorState.None:
          SetAllBlockState(BlockState.InIdle);
          break;
          case ActorState.Attack:
          SetAllBlockState(BlockState.InAttack);
          break;
          case ActorState.Search:
          SetAllBlockState(BlockState.InAttack);
          break;
          case ActorState.Wait:
          SetAllBlockState(BlockState.InIdle);
          break;
          case ActorState.Open:
          SetAllBlockState(BlockState.InIdle);
          break;
      }
    }

    public void DestroyEnemy()
    {
      Destroy(gameObject);
    }

    public EnemyBlockSet SetBlocksBySet()
    {
      EnemyBlockSet result = null;
      // A negative BlockSetID means no blocks and a null result.
      if(enemy.BlockSetID >= 0)
      {
      	set = Singleton<GameManeger>.Instance.GetEnemyBlockSet(enemy.BlockSetID);
      	if(set != null)
      	{
      		result = set.GetClone();
            Block block = null;
            // Random.Range with ints excludes its upper bound, hence the +1: min 2 and max 4 gives
            // 2, 3 or 4 blocks. The count is then capped at the number of points, so with 3 points
            // a 4 becomes 3.
            int blockCount = Random.Range(enemy.GetMinBlockCount(), enemy.GetMaxBlockCount() + 1);
            blockCount = blockCount > blockPoints.Length ? blockPoints.Length : blockCount;
            // Points are filled in array order, so only the first blockCount points can receive
            // blocks.
            for(int i = 0; i < blockCount; i++)
            {
              // Drawn from the shared template, not from the clone, whose lists are empty.
              block = set.GetRandomBlockByPoint(blockPoints[i]); 
              // An empty pool for a point yields null here; that point stays empty.
              if(block == null)
                continue;
              // Each block takes the enemy's tier before SetEnemyProperties. It is recorded in the
              // clone's BlockList and also attached to its point.
              block.tier = enemy.tier;
              block.SetEnemyProperties();
              result.BlockList.Add(block);
              blockPoints[i].AddBlock(block);
            }
      	}
      }
      return result;
    }
    
    public bool CheckTarget()
    {
    	bool result = false;
      // Only the first collider returned becomes the target; when none is found, the previous
      // target stays.
      Collider[] cols = Physics.OverlapSphere(_transform.position , enemy.radius, targetMask);
      if(cols != null && cols.Length > 0)
      {
        target = cols[0].transform;
        result = true;
      }
      return result;
    }

    public void ViewDamage(Damage damage)
    {
      if(Singleton<GameManeger>.Instance.currentProfile.viewEnemyDamage)
      {
        // Changes the caller's Damage object, marking it as enemy damage before it is shown.
        damage.type = DamageType.Enemy;
        GameObject obj = Instantiate(damagePanel, Singleton<GameManeger>.Instance.mainApp.gameController.damageFolder);
        obj.GetComponent<DamagePanelView>().SetDamage(damage, transform.position);
      }
    }

    public void OnCollisionDamage()
    {
    	
    }
    
    public Damage GetCollisionDamage()
    {
      // Overwrites the shared instance, so a caller that keeps the returned object sees the value
      // of the latest call.
      damage.value = enemy.collisionDamage;
    	return damage;
    }
    
    public void SetBlockForwardDir()
    {
      if(blockPoints != null)
      {
      	foreach(BlockPointView pointView in blockPoints)
        {
      	  // Points without a block are skipped.
      	  if(pointView.blockView != null)
      	  pointView.blockView.SetForwardDir(_transform);
        }
      }
    }

    #region Protected methods
    private void SetAllBlockState(BlockState inState)
    {
      // Blocks of an inactive set keep their current state, so a waiting fly enemy does not
      // animate; an enemy without a set has no blocks.
      if(blockPoints != null && blockPoints.Length > 0 && set != null && set.isActive)
      {
      	foreach(BlockPointView point in blockPoints)
      	{
        	if(point.blockView != null)
              {
              point.blockView.SetBlockState(inState);
              }
        }
      }
    }
    
    #endregion

    #region IPointerUpHandler implementation

    public void OnPointerUp (UnityEngine.EventSystems.PointerEventData eventData)
    {
      
    }
    #endregion

    #region IPointerClickHandler implementation

    public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
    {
      
    }
    #endregion

    #region IPointerDownHandler implementation
    public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
    {
      // A press on a clickable enemy kills it outright, with its death sound and effects.
      if(isClicable)
      OnDead();
    }
    #endregion
  }
}
