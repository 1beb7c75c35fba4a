/*
 * Player-controlled vehicle in a tunnel run: it moves forward, jumps or rises, collects drops,
 * takes damage, and ends the run by finishing, dying or falling. SetNumaToStart reactivates the
 * object and, through SetInfo, clones the profile's Numa stats, applies the current block set and
 * attaches its blocks to points by index. StartRun then switches to Move. Update acts on the
 * state: Move moves forward and raycasts for the platform, Jump and Up move and wait for the block
 * animation to land, and Down falls until the game-over height. The clone's defence and health are
 * spent by OnDamage, and only RepairShield restores defence, up to the profile's value.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using mvc;
using UnityEngine;

namespace Game
{
  public class NumaView : View, IDamage
  {
    public BlockPointView[] blockPoints;
    
    public Numa numa;
    public GameObject[] deathEffects;
    public GameObject damagePanel;
    public LayerMask platformMask;
    public LayerMask finishPlatformMask;
    /// <summary>
    /// Trigger tags that OnTriggerEnter checks to tell drops from enemies.
    /// </summary>
    public string dropTag = "drop";
    public string enemyTag = "enemy";
    public Transform blocksTransform;
    public AudioClip[] deadSound;
    public AudioClip jumpAudioClip;
    /// <summary>
    /// Layer index compared with the hit platform's layer in CheckOnPlatform.
    /// </summary>
    private int finishPlatformLayer;
    
    /// <summary>
    /// Turns true once the block animation has lifted blocksTransform above 0, so CheckEndJump can
    /// detect the landing.
    /// </summary>
    private bool isStartJampAnimation = false;
    private ActorState state;
    private Transform _transform;
    private Animator animator;
    private Vector3 startPosition = Vector3.zero;
    /// <summary>
    /// State before the latest SetState call; CheckEndJump returns to it after a jump.
    /// </summary>
    private ActorState previosState;
    private bool isShieldRepair = false;
    private List<Drop> tmpDropList = new List<Drop>();
    private bool isDead = false;
    private Coroutine lastRoutine;
    private Damage damage = new Damage();

    #region Properties
    public List<Drop> DropList
    {
    	get
    	{
      	  // The live list, not a copy; OnFinishTunnel hands this same list to the tunnel
      	  // controller.
      	  return tmpDropList;
      	}
    }
    #endregion

    #region Monobehaviour methods

    void Awake()
    {
      _transform = transform;
      startPosition = _transform.position;
      animator = GetComponent<Animator>();
    }

    void Start()
    {
      finishPlatformLayer = 12;
    }

    private void SetInfo()
    {
      SetState(ActorState.None);
      EndCourotine(lastRoutine);
      isShieldRepair = false;
      isDead = false;
      // A clone, so damage taken during a run does not change the profile's numa, which
      // RepairShield reads as the maximum defence.
      numa = Singleton<GameManeger>.Instance.currentProfile.numa.GetClone();
      BlockSet set = Singleton<GameManeger>.Instance.currentProfile.GetCurrentSet();
      // Without a set, the clone keeps the profile's stats and the earlier blocks stay on their
      // points.
      if(set != null && set.BlockList != null)
      {
        numa.SetInfo(set);
        // Points are emptied first so that blocks of an earlier set do not stay attached.
        ClearBlockPoints();
        foreach(Block block in set.BlockList)
          SetBlockPoints(block);
      }
    }

    void Update ()
    {
      switch(state)
      {
      	case ActorState.Move:
      	  MoveForward();
      	  CheckOnPlatform();
        break;
        case ActorState.Jump:
      	  MoveForward();
      	  CheckEndJump();
        break;
        case ActorState.Up:
      	  MoveForward();
      	  CheckEndJump();
        break;
        case ActorState.Down:
          MoveDown();
          CheckGameOver();
         break;
      }
    }

    void OnTriggerEnter(Collider collider)
    {
      if(collider.CompareTag(dropTag))
      {
        DropView drop = collider.gameObject.GetComponent<DropView>();
        if(drop != null)
        {
          // The drop is merged into the run list before the drop object is told it was picked up.
          AddDrop(drop.drop);
          drop.OnPutDrop();
        }
      } else if(collider.CompareTag(enemyTag)) {
        EnemyView enemy = collider.gameObject.GetComponent<EnemyView>();
        if(enemy != null)
        {
          // Hitting an enemy costs that enemy's collision damage and kills the enemy.
          OnDamage(enemy.GetCollisionDamage());
          enemy.OnDead();
        }
      }
    }
    #endregion

    public void SetNumaToStart(Vector3 inPosition, Transform parent)
    {
      // Activated first because OnDead and CheckGameOver deactivate the object.
      gameObject.SetActive(true);
      SetInfo();
      _transform.position = inPosition;
      startPosition = inPosition;
      _transform.SetParent(parent);
      _transform.rotation = Quaternion.Euler(Vector3.zero);
      // The block container is reset in case a jump animation left it offset.
      blocksTransform.localPosition = Vector3.zero;
      blocksTransform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    
    public void HorisontalMove(float x)
    {
      // Only x changes; y and z keep the values set by movement.
      _transform.position = new Vector3(x, _transform.position.y, _transform.position.z);
    }
    
    public Vector3 GetCurrentPosition()
    {
      return _transform.position;
    }

    public Transform GetTransform()
    {
      return _transform;
    }

    public void NumaUp()
    {
      // A numa with DPS above zero rises with the StrechUp trigger; one without DPS jumps.
      if(numa.DPS > 0)
      StartUp();
      else
      StartJump();
    }

    public void StartJump()
    {
      // A jump cannot start while jumping or falling. SetState records the current state, which
      // CheckEndJump restores on landing.
      if(state != ActorState.Jump && state != ActorState.Down)
      {
      Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(jumpAudioClip);
      isStartJampAnimation = false;
      Jump();
      SetState(ActorState.Jump);
      }
    }

    public void Jump()
    {
      animator.SetTrigger("Jump");
    }

    public void Up()
    {
      animator.SetTrigger("Up");
    }

    public void StrechUp()
    {
      animator.SetTrigger("StrechUp");
    }

    public void StartUp()
    {
      // Same guards as StartJump, with Up in place of Jump.
      if(state != ActorState.Up && state != ActorState.Down)
      {
      Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(jumpAudioClip);
      isStartJampAnimation = false;
      StrechUp();
      SetState(ActorState.Up);
      }
    }
    
    public void SetState(ActorState inState)
    {
      previosState = state;
      state = inState;
      // Attack and Up use the run animation. States not listed here, such as Wait, leave the
      // blocks as they are.
      switch(state)
      {
      	case ActorState.Move:
      	  SetNumaBlockState(BlockState.InRun);
          break;
          case ActorState.Jump:
          SetNumaBlockState(BlockState.InJump);
          break;
          case ActorState.Stand:
          SetNumaBlockState(BlockState.InIdle);
          break;
          case ActorState.Down:
          SetNumaBlockState(BlockState.InIdle);
          break;
          case ActorState.View:
          SetNumaBlockState(BlockState.InView);
          break;
          case ActorState.Travel:
          SetNumaBlockState(BlockState.InTravel);
          break;
          case ActorState.None:
          SetNumaBlockState(BlockState.InIdle);
          break;
          case ActorState.Attack:
          SetNumaBlockState(BlockState.InRun);
          break;
          case ActorState.Up:
          SetNumaBlockState(BlockState.InRun);
          break;
      }
    }

    /// <summary>
    /// Returns the first point with that index, or Vector3.zero when none matches.
    /// GetPointRotationByIndex does the same with Quaternion.identity.
    /// </summary>
    public Vector3 GetPointPositionByIndex(int inIndex)
    {
      Vector3 result = Vector3.zero;
      foreach(BlockPointView point in blockPoints)
      {
      	if(point.index == inIndex)
        {
          result = point.transform.position;
          break;
      	}
      }
      return result;
    }
    
    public Quaternion GetPointRotationByIndex(int inIndex)
    {
      Quaternion result = Quaternion.identity;
      foreach(BlockPointView point in blockPoints)
      {
      	if(point.index == inIndex)
        {
          result = point.transform.rotation;
          break;
      	}
      }
      return result;
    }
    
    public void StartRun()
    {
      SetBlockForwardDir();
      isDead = false;
      SetState(ActorState.Move);
      // Drops from an earlier run are discarded at the start.
      ClearDropList();
    }
    
    #region IDamage implementation
    public void OnDamage(Damage inDamage)
    {
      if(!isDead)
      {
      	  // Defence absorbs hits smaller than itself: defence 10 hit for 4 leaves 6. Otherwise the
      	  // excess goes to health and defence drops to 0, so defence 3 hit for 5 costs 2 health.
      	  // An equal hit, 5 for 5, costs no health but empties defence.
      	  if(numa.defence > inDamage.value)
      	  {
	      	  numa.defence -= inDamage.value;
	      	  numa.defence = numa.defence < 0 ? 0 : numa.defence;
      	  } else {
	      	  numa.health -= (inDamage.value - numa.defence);
	      	  numa.health = numa.health < 0 ? 0 : numa.health;
	      	  numa.defence = 0;
              Singleton<GameManeger>.Instance.mainApp.menuController.UpdateHealthScroll(numa.health);
      	  }
          Singleton<GameManeger>.Instance.mainApp.menuController.UpdateDefScroll(numa.defence);
      	  
          // Only one repair routine runs at a time; isShieldRepair is cleared when it ends.
          if(!isShieldRepair && numa.repairSpeed > 0)
          {
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(RepairShield());
            isShieldRepair = true;
          }
          
          // isDead makes every later hit do nothing, so OnDead runs once.
          if(numa.health <= 0)
          {
            isDead = true;
            OnDead();
          }
      }
    }
    #endregion
       
    #region public methods
    public void ClearDropList()
    {
      tmpDropList.Clear();
    }
    
    #endregion

    #region Private methods
    private Damage GetDamage()
    {
      damage.value = numa.collisionDamage;
    	return damage;
    }
    
    private void SetNumaBlockState(BlockState inState)
    {
      foreach(BlockPointView point in blockPoints)
      {
      	if(point.blockView != null)
        {
      	  point.blockView.SetBlockState(inState);
        }
      }
    }
    
    public void AddDrop(Drop inDrop)
    {
      if(inDrop != null)
      {
      	bool isExist = false;
      	foreach(Drop drop in tmpDropList)
      	{
        	// Drops merge by type alone. The first match takes the count, and a new type is stored
        	// as a clone so that later merges do not change the caller's drop.
        	if(drop.type == inDrop.type)
        	{
          	  drop.count += inDrop.count;
          	  isExist = true;
          	  break;
        	}
      	}
      	
      	if(!isExist)
      	{
      	  tmpDropList.Add(inDrop.GetClone());
      	}
      }
    }
    
    private void SetBlockPoints(Block block)
    {
      // Blocks with index 0 or below are never attached; a block goes to the first point with the
      // same index.
      if(block != null && block.index > 0 && blockPoints != null)
        foreach(BlockPointView point in blockPoints)
        {
        	if(point.index == block.index)
            {
              point.AddBlock(block);
          	  break;
        	}
        }
    }

    public void SetBlockForwardDir()
    {
      if(blockPoints != null)
      {
      	foreach(BlockPointView pointView in blockPoints)
        {
      	  if(pointView.blockView != null)
      	  pointView.blockView.SetForwardDir(_transform);
        }
      }
    }
    
    private void ClearBlockPoints()
    {
      if(blockPoints != null)
        foreach(BlockPointView point in blockPoints) point.RemoveBlock();
    }

    private void CheckOnPlatform()
    {
      RaycastHit hit;
      // Casts 1.5 units straight down against platformMask. No hit means the numa has left the
      // platform, so it starts falling.
      if(Physics.Raycast(_transform.position, Vector3.down, out hit, 1.5f, platformMask))
      {
         // OnFinishTunnel sets the state to None, so this check stops running after the first hit.
         if(hit.transform.gameObject.layer == finishPlatformLayer)
           OnFinishTunnel();
      } else {
        SetState(ActorState.Down);        
      }
    }
    
    private void MoveForward()
    {
      // Moves along local forward at Numa.GetSpeed per second.
      _transform.Translate(Vector3.forward * numa.GetSpeed() * Time.deltaTime);
    }

    private void CheckEndJump()
    {
      // Works in two phases: first wait for the animation to lift blocksTransform above 0, then
      // treat a return to 0 or below as the landing. On landing it restores the previous state and
      // snaps the container back to zero. Checking for the landing before the lift would end the
      // jump on its first frame, while y is still 0.
      if(isStartJampAnimation)
      {
        if(blocksTransform.localPosition.y <= 0)
        {
          isStartJampAnimation = false;
          SetState(previosState);
          blocksTransform.localPosition = Vector3.zero;
        }
      } else if(blocksTransform.localPosition.y > 0)
        isStartJampAnimation = true;
    }

    private void MoveDown()
    {
      // Falls at the same rate as forward movement.
      _transform.Translate(Vector3.down * numa.GetSpeed() * Time.deltaTime);
    }
    
  	private void OnDead()
    {
      // Death effects last this long, and the tunnel loss is delayed by the same amount.
      float destroyDelay = 3f;
      SetNumaEnd();
      // Deactivating stops Update; the position used for the effects below is still read from the
      // transform.
      gameObject.SetActive(false);

      if(deadSound != null && deadSound.Length > 0)
      	Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(deadSound[Random.Range(0, deadSound.Length)]);
      
      if(deathEffects != null && deathEffects.Length > 0)
      {
      	foreach(GameObject obj in deathEffects)
        {
      	  GameObject delInstance = Instantiate(obj , _transform.position + Vector3.up, Quaternion.Euler(-90, 0, 0), Singleton<GameManeger>.Instance.mainApp.tempFolder);
      	  Destroy(delInstance, destroyDelay);
        }
      }
      OnGameOver(destroyDelay);
    }
    
    private void CheckGameOver()
    {
      float loseDelay = 0;
        // Falling below y -5 ends the run at once, with the death sound but no effects.
        if(_transform.position.y <= -5)
        {
          gameObject.SetActive(false);
          if(deadSound != null && deadSound.Length > 0)
      	  Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(deadSound[Random.Range(0, deadSound.Length)]);
      	  
      	  OnGameOver(loseDelay);
      	}
    }

    private void OnGameOver(float delay)
    {
      // Drop counts are zeroed before the loss is reported, so a lost run keeps none of its drops.
      ClearDrop();
      Singleton<GameManeger>.Instance.mainApp.tunnelController.TunnelLose(delay);
    }
    
    private void SetNumaEnd()
    {
      EndCourotine(lastRoutine);
      SetState(ActorState.None);
    }
    
    private void OnFinishTunnel()
    {
      // State None stops Update from moving the numa or checking the platform again.
      SetNumaEnd();
      animator.SetTrigger("Jump");
      Singleton<GameManeger>.Instance.mainApp.tunnelController.TunnelFinish(tmpDropList);
    }
    
    private void ClearDrop()
    {
      // Entries stay in the list with a count of 0.
      if(tmpDropList != null && tmpDropList.Count > 0)
      {
        foreach(Drop drop in tmpDropList)
          drop.count = 0;
      }
    }

    private IEnumerator RepairShield()
    {
      float delay = 1f;

      // Each second adds the whole-number part of repairSpeed to defence and shows it as a Plus
      // popup, until defence reaches the profile's value. For example, with a maximum of 10,
      // defence 3 and repairSpeed 4, defence goes to 7, then 11, and the loop stops.
      while(numa.defence < Singleton<GameManeger>.Instance.currentProfile.numa.defence && numa.repairSpeed > 0)
      {
        numa.defence = numa.defence < 0 ? 0 : numa.defence;
        numa.defence += (int)numa.repairSpeed;

        // Reuses the shared damage object for the popup, overwriting its value and type.
        damage.value = (int)numa.repairSpeed;
        damage.type = DamageType.Plus;
        ViewDamage(damage);
        
        Singleton<GameManeger>.Instance.mainApp.menuController.UpdateDefScroll(numa.defence);
        yield return new WaitForSeconds(delay);
      }
      // An overshoot such as 11 is cut back to the profile's value.
      if(numa.defence > 0)
      numa.defence = Singleton<GameManeger>.Instance.currentProfile.numa.defence;

      isShieldRepair = false;
    }

    private void ViewDamage(Damage damage)
    {
      // Popups appear only when the profile's viewNumaDamage is on.
      if(Singleton<GameManeger>.Instance.currentProfile.viewNumaDamage)
      {
        GameObject obj = Instantiate(damagePanel, Singleton<GameManeger>.Instance.mainApp.gameController.damageFolder);
        obj.GetComponent<DamagePanelView>().SetDamage(damage, _transform.position);
      }
    }
    #endregion
  }
}
