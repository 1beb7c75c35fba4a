/*
 * Enemy without movement of its own: each frame it destroys itself once its tunnel's CheckDestroy
 * returns true.
 */
using Common;
using UnityEngine;

namespace Game
{
  public class TurretEnemyView : EnemyView
  {
    #region Unity and Monobehaviour methods 
    void Start () 
    {
    }
    
    void Update ()
    {
      if(TunnelView != null)
      if(TunnelView.CheckDestroy(_Transform.position))
        DestroyEnemy();
    }
    #endregion

    /// <summary>
    /// Raises the object by Set.upOffset, so SetInfo must assign Set first; blocks then face along
    /// the new transform.
    /// </summary>
    public override void SetTunnelPosition(Vector3 position, Quaternion rotation, TunnelView inTunnelView)
    {
      TunnelView = inTunnelView;
      _Transform.position = new Vector3(position.x, position.y + Set.upOffset, position.z);
      _Transform.rotation = rotation;

      SetBlockForwardDir();
    }
    
  }
}
