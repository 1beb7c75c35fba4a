/*
 * Each frame, destroys the enemy once its tunnel's CheckDestroy returns true.
 */
using Common;
using UnityEngine;

namespace Game
{
  public class StaticEnemyView : EnemyView
  {
    private void Update ()
    {
      if(TunnelView.CheckDestroy(_Transform.position))
        DestroyEnemy();
    }
  }
}
