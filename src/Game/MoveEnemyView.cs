/*
 * Rolling enemy. In Attack, each frame it moves along its local forward axis at enemy.speed and
 * spins about that axis at rotateSpeed degrees per second. It is destroyed once its tunnel's
 * CheckDestroy returns true.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
	public class MoveEnemyView : EnemyView
	{
        public float rotateSpeed = 200f;

        private void Update ()
        {
          if(TunnelView != null)
          if(TunnelView.CheckDestroy(_Transform.position))
            DestroyEnemy();
            
        switch(state)
        {
        	case ActorState.Attack:
        	 _Transform.Translate(Vector3.forward * enemy.speed * Time.deltaTime);
        	 if(rotateSpeed > 0)
        	  _Transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
        	 break;
           case ActorState.Stand:
           break;
           case ActorState.Down:
           break;
        }
      }

    /// <summary>
    /// Unlike the base method, this raises the object by Set.upOffset and does not set the blocks'
    /// forward direction.
    /// </summary>
    public override void SetTunnelPosition(Vector3 position, Quaternion rotation, TunnelView inTunnelView)
    {
      TunnelView = inTunnelView;
      _Transform.position = new Vector3(position.x, position.y + Set.upOffset, position.z);
      _Transform.rotation = rotation;
    }

    private IEnumerator StartAttack(float delay)
    {
      while(true)
      {
          yield return new WaitForSeconds(delay);
      }
    }
  }
}
