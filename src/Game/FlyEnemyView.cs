/*
 * Flying enemy that rises or sinks to a random height before chasing its target along z.
 * SetTunnelPosition places it upOffset above the spawn point and picks endUpPosition between
 * minHeightUp and maxHeightUp above that point. In Update, Attack follows the target while the set
 * is active and otherwise switches to Wait. Wait polls CheckTarget through WaitNuma and then goes
 * Up or Down toward endUpPosition. Arriving there reactivates the set, records the follow offset
 * and returns to Attack.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
  public class FlyEnemyView : EnemyView
  {
    public float followDistanceOffset = 1f;

    private Vector3 endUpPosition = Vector3.zero;
    private int enemyLayer = 0;

    private void Start()
    {
      // Saved so the enemy layer can be restored after Wait moves the object to layer 0.
      enemyLayer = gameObject.layer;

    }

    #region MonoBehaviour implementation
    private void Update ()
    {
      if(TunnelView != null)
      if(TunnelView.CheckDestroy(_Transform.position))
        DestroyEnemy();
        
      switch(state)
      {
      	case ActorState.Attack:
      	 // An inactive set or a missing target sends the enemy to Wait, which starts the target
      	 // search.
      	 if(Set.isActive && Target != null)
      	 {
            // Lerp with t = deltaTime * speed closes a fraction of the gap each frame. Only the z
            // part is applied, so x and y keep the height already reached.
            Vector3 pos = Vector3.Lerp(_Transform.position, Target.position - FollowDistance, Time.deltaTime * enemy.speed);
            _Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, pos.z);
          } else {
              isStartWait = true;
              SetState(ActorState.Wait);
          }
         break;
         case ActorState.Stand:
         break;
         case ActorState.Search:
         break;
         case ActorState.Wait:
         if(isStartWait)
         {
          // isStartWait makes this block run once per Wait, and the old routine is handed to
          // EndCourotine before the new one starts.
          gameObject.layer = 0;
          isStartWait = false;
         EndCourotine(lastRoutine);
         lastRoutine = StartCoroutine(WaitNuma());
         }
         break;
         case ActorState.Up:
         //Go Up
         _Transform.position = Vector3.MoveTowards(_Transform.position, endUpPosition, Time.deltaTime * Set.upSpeed);
         if(_Transform.position.y >= endUpPosition.y)
         {
            Set.isActive = true;
            SetFollowDistance();
            gameObject.layer = enemyLayer;
            SetState(ActorState.Attack);
         }
         break;
         case ActorState.Down:
         //Go Down
         _Transform.position = Vector3.MoveTowards(_Transform.position, endUpPosition, Time.deltaTime * Set.upSpeed);
         if(_Transform.position.y <= endUpPosition.y)
         {
            Set.isActive = true;
            SetFollowDistance();
            gameObject.layer = enemyLayer;
            SetState(ActorState.Attack);
         }
         break;
      }
    }
    #endregion

    private void SetFollowDistance()
    {
      if(Target != null)
      {
        FollowDistance = Target.position - _Transform.position;
        // With the target at z 10, the enemy at z 4 and an offset of 1, this gives z 5, so Attack
        // aims for z 10 - 5 = 5.
        FollowDistance = new Vector3(FollowDistance.x, FollowDistance.y, (FollowDistance.z - followDistanceOffset));
      }
    }
    
    public override void SetTunnelPosition(Vector3 position, Quaternion rotation, TunnelView inTunnelView)
    {
      TunnelView = inTunnelView;
      // Set must already be assigned by SetInfo, because the offset and the height range come from
      // it.
      _Transform.position = new Vector3(position.x, position.y + Set.upOffset, position.z);
      _Transform.rotation = rotation;

      SetBlockForwardDir();
      
      endUpPosition = new Vector3(position.x, position.y + Random.Range(Set.minHeightUp, Set.maxHeightUp), position.z);
    }

    private IEnumerator WaitNuma()
    {
      float delay = 0.2f;
      while(!CheckTarget())
      {
        yield return new WaitForSeconds(delay);
      }
      if(_Transform.position.y < endUpPosition.y)
        SetState(ActorState.Up);
      else
        SetState(ActorState.Down);
    }
  }
}
