/*
 * Contracts for objects that keep a count shown at a world position, receive Damage, or are reused
 * from a pool with start and end hooks.
 */
using UnityEngine;

namespace Game
{
    public interface ICounter
    {
        void SetCount(int count);
        void AddCount(int count);
        Vector3 GetPosition();
    }

    public interface IDamage
    {
        void OnDamage(Damage inDamage);
    }

    public interface IPoolingItem
    {
        bool IsUsed();
        void SetUsing(bool isUsed);
        Transform GetTransform();
        void UsedStart();
        void UsedEnd();
    }
}
