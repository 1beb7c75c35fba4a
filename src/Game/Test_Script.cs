/*
 * Scene test harness whose public methods drive the player's view and enemy views through states.
 * OnStart and OnNuma fetch numaView from GameManeger's game controller each time before placing
 * it. OnStart also loads turret enemy 1, forces its tier to 1, shows it on enemyView3 in the
 * attack state and places it at its own current position.
 */
using UnityEngine;
using Common;
using Game;

namespace Game
{
    public class Test_Script : MonoBehaviour
    {

        /// <summary>
        /// Set by OnStart or OnNuma; the other methods use only the inspector-assigned views.
        /// </summary>
        NumaView numaView;
        public EnemyView enemyView;
        public EnemyView enemyView2;
        public EnemyView enemyView3;
        public DriveBlockView enemyView4;
        public TierView tierView;
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnStart()
        {
            numaView = Singleton<GameManeger>.Instance.mainApp.gameController.numaView;
            numaView.SetNumaToStart(new Vector3(0, 0, 20), transform);
            numaView.SetBlockForwardDir();
            numaView.SetState(ActorState.Attack);

            Enemy enemy = Singleton<GameManeger>.Instance.GetEnemyByIdAndType(EnemyType.Turel, 1);
            enemy.tier = 1;
            enemyView3.SetInfo(enemy);
            enemyView3.SetState(ActorState.Attack);
            enemyView3.SetTunnelPosition(enemyView3._Transform.position, Quaternion.identity, null);
        }

        public void OnChange()
        {
            enemyView.SetState(ActorState.None);
        }

        public void OnBlock()
        {
            tierView.SetTierMaterial(2);
        }

        public void OnNuma()
        {
            numaView = Singleton<GameManeger>.Instance.mainApp.gameController.numaView;
            numaView.SetNumaToStart(new Vector3(0, 0, 10), transform);
        }

        public void OnSetAttackState()
        {
            enemyView3.SetState(ActorState.Attack);
        }
    }
}
