/*
 * A fixed-size round-robin pool of `IPoolingItem` slots, filled by index. `GetPoolItem` checks
 * only the slot at the cursor and then advances the cursor, so it returns null whenever that slot
 * is empty or busy. For example, with three slots and slot 1 busy, successive calls give slot 0,
 * null, slot 2, then wrap to slot 0.
 */
using UnityEngine;

namespace Game
{
	public class PoolingItems {
		private IPoolingItem[] itemsArray;
		private int count;
		private int currentIndex;
		private Transform _transform;

		public PoolingItems (int poolingCount, Transform inTransform){
			count = poolingCount;
			_transform = inTransform;
			itemsArray = new IPoolingItem[count];
		}

		public int Count{
			get {return count;}
		}
		public Transform Transform{
			get {return _transform;}
		}

		/// <summary>
		/// An index at or above `count` is silently dropped.
		/// </summary>
		public void AddToPool(IPoolingItem item, int index){
			if (index < count) {
				itemsArray [index] = item;
			}
		}

		public IPoolingItem GetPoolItem(){
			IPoolingItem item = null;
			if (count > 0) {
				currentIndex = currentIndex >= count ? 0 : currentIndex;
				item = itemsArray [currentIndex];
                if (item != null && !item.IsUsed())
                {
					item.SetUsing (true);
				} else {
					item = null;
				}
				currentIndex++;
			}
			return item;
		}
		public void ReturnToPool(IPoolingItem inItem){
			inItem.GetTransform ().parent = _transform;
			inItem.UsedEnd ();
			inItem.SetUsing (false);
		}
    }
}
