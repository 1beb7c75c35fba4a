/*
 * Groups unrelated helpers on one Singleton: console logging, distance sorting, random values,
 * percentage arithmetic, list copying, child cleanup, material lookup, building a flat fan mesh
 * for a viewing area, and pausing by time scale. The class keeps no state of its own. OnPauseGame
 * and OnResumegame also toggle clickability through the GameManeger singleton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
	public class Help : Singleton<Help>
	{
		public Help()
		{
		}

		public void AddMessage(string message)
		{
			Debug.Log (message);
		}

		/// <summary>
		/// Prefixes the message with objectTypeName, for example "Player&gt;spawned".
		/// </summary>
		public void AddLogMessage(object message, string objectTypeName, TraceLevel tracelevel)
		{
			Debug.Log (string.Format ("{0}>{1}", objectTypeName, message));
		}

		/// <summary>
		/// Sorts the list in place, nearest to position first, comparing squared distances so no
		/// square roots are taken. A null or empty list is left alone.
		/// </summary>
		public void OrderTransformByDistance(List<Transform> targets, Vector3 position)
		{
			if (targets != null && targets.Count > 0) {
				targets.Sort ((Transform x, Transform y) => {
					return (x.position - position).sqrMagnitude.CompareTo ((y.position - position).sqrMagnitude);
				});
			}
		}

		// return true if num is even. return false if num is odd
		public bool IsEven(int num)
		{
			return num % 2 == 0;
		}

		/// <summary>
		/// Returns min plus a random multiple of step. For example, min 1, max 2 and step 0.25 give
		/// 5 steps, so the result is 1, 1.25, 1.5, 1.75 or 2. The int Range overload excludes its
		/// upper bound, which is why steps counts one extra.
		/// </summary>
		public float Random(float min, float max, float step)
		{
			float result = 0;

			float range = max - min;
			int steps = 1 + (int)Mathf.Round(range/step);
			result = min + step * UnityEngine.Random.Range(0, steps);

			return result;
		}

		/// <summary>
		/// Adds inPercent percent: 200 with 15 gives 230.
		/// </summary>
		public float GetValueWithPercent(float inValue, float inPercent)
		{
			float returnValue = inValue;

			returnValue = inValue + (inValue * inPercent / 100.0f);

			return returnValue;
		}


		/// <summary>
		/// Integer division truncates, so 7 with 10 percent adds 70 / 100 = 0 and returns 7.
		/// </summary>
		public int GetIntValueWithPercent(int inValue, int inPercent)
		{
			int returnValue = inValue;

			returnValue = inValue + (inValue * inPercent / 100);

			return returnValue;
		}

		/// <summary>
		/// Subtracts inPercent percent: 200 with 15 gives 170.
		/// </summary>
		public float GetValueWithoutPercent(float inValue, float inPercent)
		{
			float returnValue = inValue;

			returnValue = inValue - (inValue * inPercent / 100.0f);

			return returnValue;
		}

		/// <summary>
		/// Makes a shallow copy that holds the same items; a null source gives an empty list.
		/// </summary>
		public List<T> CloneLists<T>(List<T> sourceList)
		{
			List<T> newList = new List<T>();

			if (sourceList != null)
			{
				foreach (var item in sourceList)
				{
					newList.Add(item);
				}
			}

			return newList;
		}

		// Convert to long, rounding float-point values to the nearest integer and midpoint values to the nearest even integer.
		public long ConvertFloatToLong(float inFloat)
		{
			return System.Convert.ToInt64 (inFloat);
		}

		// Convert to long, rounding float-point values to the nearest integer and midpoint values to the nearest even integer.
		public long ConvertDoubleToLong(double inDouble)
		{
			return System.Convert.ToInt64 (inDouble);
		}


		/// <summary>
		/// Destroy is deferred to the end of the frame, so the children are still present while the
		/// loop runs.
		/// </summary>
		public void ClearChildObjects(Transform parentTransform)
		{
			if (parentTransform != null) {
				foreach (Transform child in parentTransform) {
					UnityEngine.Object.Destroy (child.gameObject);
				}
			}
		}

		public void OpenLink(string url)
		{
			Application.OpenURL (url);
		}

		#region utility funcions

		/// <summary>
		/// Returns a list of integers from minRange to maxRange with randomly chosen values removed. 
		/// The length of the returned list is betweem minCount and maxCount.
		/// </summary>
		public List<int> GetRandomArray(int minRange, int maxRange, int minCount, int maxCount)
		{
			List<int> returnList = new List<int> ();


			// Add all values in the range
			for (int i=minRange; i<=maxRange; i++)
			{
				returnList.Add(i);
			}

			// Remove remaining by random
			int remainingCount = returnList.Count - UnityEngine.Random.Range(minCount, maxCount + 1);
			for (int i=0; i<remainingCount; i++)
			{
				returnList.RemoveAt(UnityEngine.Random.Range(0, returnList.Count));
			}

			return returnList;
		}

		/// <summary>
		/// Renderer.materials returns instanced copies whose names end in " (Instance)", hence the
		/// appended suffix. The first match is returned, or null.
		/// </summary>
		public Material GetMaterialByName(string matName, GameObject inObj)
		{
			Material returnMat = null;

			if (inObj != null && !string.IsNullOrEmpty(matName))
			{
				Material[] aryMaterial = inObj.GetComponent<Renderer>().materials;
				if (aryMaterial != null && aryMaterial.Length > 0)
				{
					foreach (var item in aryMaterial)
					{
						if (item.name == matName + " (Instance)")
						{
							returnMat = item;
							break;
						}
					}
				}
			}

			return returnMat;
		}

		/// <summary>
		/// Used to draw viewing area
		/// </summary>
		public Mesh DrawSector(Vector3 position, float angle_lookat, float dist_min, float dist_max, float angle_fov, int quality)
		{
			Mesh mesh = new Mesh();

			// The sector spans angle_lookat plus or minus half the field of view, split into
			// quality slices. Each slice is a quad from dist_min to dist_max with four vertices of
			// its own. Angles are degrees from +Z toward +X in the XZ plane, because x uses Sin
			// and z uses Cos. For example, look-at 0, fov 90 and quality 3 give slices -45..-15,
			// -15..15 and 15..45.
			angle_fov = angle_fov / 2f;

			float angle_rangeFrom = angle_lookat - angle_fov;
			float angle_rangeTo = angle_lookat + angle_fov;
			float angleStep = (angle_rangeTo - angle_rangeFrom) / quality;
			float angleStart = angle_rangeFrom;
			float angleEnd = angle_rangeFrom + angleStep;

			Vector3 v0 = Vector3.zero;
			Vector3 v1 = Vector3.zero;
			Vector3 v2 = Vector3.zero;
			Vector3 v3 = Vector3.zero;

			Vector3[] vertices = new Vector3[4 * quality];
			int[] triangles = new int[6 * quality];

			for (int i = 0; i < quality; i++)
			{
				Vector3 fVecStart = new Vector3 (Mathf.Sin (Mathf.Deg2Rad * angleStart), 0, Mathf.Cos (Mathf.Deg2Rad * angleStart));
				Vector3 fVecEnd = new Vector3 (Mathf.Sin (Mathf.Deg2Rad * angleEnd), 0, Mathf.Cos (Mathf.Deg2Rad * angleEnd));

				v0 = position + fVecStart * dist_min;
				v1 = position + fVecStart * dist_max;
				v2 = position + fVecEnd * dist_min;
				v3 = position + fVecEnd * dist_max;

				int index_0 = 4 * i;
				int index_1 = 4 * i + 1;
				int index_2 = 4 * i + 2;
				int index_3 = 4 * i + 3;

				vertices [index_0] = v0;
				vertices [index_1] = v1;
				// Storing the corners in the order v0, v1, v3, v2 runs the indices around the
				// quad's edge, so triangles 0-1-2 and 2-3-0 cover it.
				vertices [index_2] = v3;
				vertices [index_3] = v2;

				triangles [6 * i] = index_0;
				triangles [6 * i + 1] = index_1;
				triangles [6 * i + 2] = index_2;
				triangles [6 * i + 3] = index_2;
				triangles [6 * i + 4] = index_3;
				triangles [6 * i + 5] = index_0;

				angleStart += angleStep;
				angleEnd += angleStep;
			} 

			mesh.vertices = vertices;
			mesh.triangles = triangles;

			return mesh;
		}

		public float GetLookatAngle(GameObject gameObj)
		{
			float lookatAngle = 0f;
			// Atan2(z, x) measures from +X, so 90 minus it gives degrees from +Z toward +X,
			// matching DrawSector; for example, forward (1,0,0) gives 90.
			lookatAngle = 90 - (Mathf.Rad2Deg * Mathf.Atan2 (gameObj.transform.forward.z, gameObj.transform.forward.x));
			return lookatAngle;
		}
		#endregion

		public bool FiftyFifty()
		{
			bool result = false;
			if (UnityEngine.Random.value < 0.5)
			{
				result = true;
			}

			return result;
		}

		public void OnPauseGame()
		{
			// A time scale of 0 also freezes WaitForSeconds delays and deltaTime-driven fades;
			// OnResumegame restores 1.
			Time.timeScale = 0.0f;
			Singleton<GameManeger>.Instance.SetNoObjectClickable(true);
		}

		public void OnResumegame()
		{
			Time.timeScale = 1.0f;
			Singleton<GameManeger>.Instance.SetNoObjectClickable(false);
		}
	}
}
