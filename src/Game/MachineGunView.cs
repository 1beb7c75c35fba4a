/*
 * Uses GunView unchanged, so its shot animation only sets isAnimating.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class MachineGunView : GunView
    {

    }
}
