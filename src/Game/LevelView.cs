/*
 * Runs the scene inside one level. It turns the level's exits into direction buttons and sign-post
 * pointers, and takes the tile material from the level's tunnel set. It also drives a looping
 * coroutine that walks the Numa actor around numaPoints. SetLevelSet has to run before SetExits,
 * because SetExits hands tileMat to each enabled button. currentIndex, numaView and lastRoutine
 * are shared by every step of the walk, so only one NumaTravel loop should own them at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LevelView : AreaView
    {
        public Level level;
        public DirectionButton[] dirButtonList;
        public Transform environmentFolder;
        /// <summary>
        /// Null until SetNumaStartPosition has fetched the actor from the game controller.
        /// </summary>
        public NumaView pNumaView { get { return numaView; } }
        private NumaView numaView;
        /// <summary>
        /// The actor visits these points in array order and wraps around at the end. The array
        /// needs at least one point, or the indexing in SetNumaStartPosition fails.
        /// </summary>
        public Transform[] numaPoints;
        public SignPostView signPostView;

        private TunnelSet tunnelSet;

        /// <summary>
        /// Filled by SetLevelSet and null until then; GetTileMat returns it to subclasses.
        /// </summary>
        private Material tileMat;

        #region mone
        private Transform _transform;
        /// <summary>
        /// Index into numaPoints of the point the actor is at or heading for.
        /// </summary>
        private int currentIndex = 0;
        public Coroutine lastRoutine;
        public float travelSpeed = 1f;
        public float rotatingSpeed = 1f;
        #endregion

        #region unity methods
        private void Awake()
        {
            _transform = transform;
        }
        #endregion

        /// <summary>
        /// Pointers left from a previous level are cleared first. Each button's exit is looked up
        /// in the profile's current level, not in the level field. A button is shown only when an
        /// exit exists for its direction, the target level is found in the current map and the
        /// level field is set. In every other case the button is hidden and gets SetBardure(true).
        /// </summary>
        public void SetExits()
        {
            signPostView.ClearPointers();
            if (dirButtonList != null && dirButtonList.Length > 0)
            {
                Exit exit = null;
                foreach (DirectionButton button in dirButtonList)
                {
                    exit = Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel.GetExitByDirection(button.direction);
                    if (exit != null)
                    {
                        button.endLevel = Common.Singleton<GameManeger>.Instance.currentProfile.currentMap.GetLevel(exit.levelID);
                        if (button.endLevel != null && level != null)
                        {
                            button.startLevel = level;
                            button.gameObject.SetActive(true);
                            button.SetInfo(exit.enterPrefab, tileMat);
                            signPostView.SetPointer(exit, button.endLevel);
                        }
                        else
                        {
                            button.gameObject.SetActive(false);
                            button.SetBardure(true);
                        }
                    }
                    else
                    {
                        button.gameObject.SetActive(false);
                        button.SetBardure(true);
                    }
                }
            }
        }

        public void SetLevelSet()
        {
            // SetActualData(level) runs before PlatformList is read, so the material comes from
            // the list as prepared for this level.
            tunnelSet = Common.Singleton<GameManeger>.Instance.GetTunnelSet(level.tunnelSetID);
            tunnelSet.SetActualData(level);
            // The material is the shared material of the first prefab of the first platform, so
            // both lists must be non-empty.
            tileMat = Common.Singleton<GameManeger>.Instance.GetAppPrefab(tunnelSet.PlatformList[0].PrefabList[0]).GetComponent<TilePlatformView>().mesh.GetComponent<Renderer>().sharedMaterial;
        }
        public Material GetTileMat()
        {
            return tileMat;
        }

        #region Actors
        public void SetNumaStartPosition()
        {
            // The int overload of Random.Range excludes its maximum, so with 4 points the start
            // index is 0 to 3.
            currentIndex = UnityEngine.Random.Range(0, numaPoints.Length);
            numaView = Common.Singleton<GameManeger>.Instance.mainApp.gameController.numaView;
            numaView.SetNumaToStart(numaPoints[currentIndex].position, environmentFolder);
            numaView.SetState(ActorState.Stand);
            // The previous walk loop is ended first so that two loops never move the same actor.
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(NumaTravel());
        }
        /// <summary>
        /// Each pass advances to the next point, turns toward it, walks there, plays a random
        /// action that lasts 3 s and then pauses 1 s. The loop runs until its coroutine is stopped.
        /// </summary>
        private IEnumerator NumaTravel()
        {
            float delay = 1f;

            while (true)
            {
                SetNextCurrentNumaPoint();
                numaView.SetState(ActorState.Stand);
                yield return RotateToNextPoint();
                numaView.SetState(ActorState.Travel);
                yield return MoveToNextPoint();
                numaView.SetState(ActorState.Stand);
                yield return RandomAction();
                numaView.SetState(ActorState.Stand);
                yield return new WaitForSeconds(delay);
            }
        }
        private void SetNextCurrentNumaPoint()
        {
            // Wraps around: with 4 points, index 3 becomes 4 and then resets to 0.
            currentIndex++;

            if (currentIndex >= numaPoints.Length)
            { currentIndex = 0; }
        }
        private IEnumerator MoveToNextPoint()
        {
            float delay = 0.03f;

            // The exact equality test ends the loop because MoveTowards returns the target itself
            // once the remaining distance fits within one step.
            while (numaView.GetTransform().localPosition != numaPoints[currentIndex].localPosition)
            {
                // Each step covers deltaTime × travelSpeed. The steps come every 0.03 s, while
                // deltaTime is the last frame's time, so with speed 1 and a 0.016 s frame a step
                // is 0.016 units.
                numaView.GetTransform().localPosition = UnityEngine.Vector3.MoveTowards(numaView.GetTransform().localPosition,
                                                                                        numaPoints[currentIndex].localPosition,
                                                                                        UnityEngine.Time.deltaTime * travelSpeed);
                yield return new WaitForSeconds(delay);
            }
        }
        private IEnumerator RotateToNextPoint()
        {
            float delay = 0.03f;
            bool isExit = false;

            while (!isExit)
            {
                Quaternion rotationToDir = Quaternion.LookRotation(numaPoints[currentIndex].localPosition - numaView.GetTransform().localPosition);

                // Unity compares quaternions approximately, so the turn ends once the rotation is
                // close enough to the target, and RotateTowards closes the last gap exactly.
                if (numaView.GetTransform().localRotation != rotationToDir)
                {
                    // rotatingSpeed is in degrees per second, scaled by the frame time for each
                    // step.
                    numaView.GetTransform().localRotation = Quaternion.RotateTowards(numaView.GetTransform().localRotation,
                                                                                     rotationToDir,
                                                                                     Time.deltaTime * rotatingSpeed);
                }
                else
                { isExit = true; }
                yield return new WaitForSeconds(delay);
            }
        }
        private IEnumerator RandomAction()
        {
            float delay = 3f;
            // The int range 0 to 4 excludes 4, giving exactly the four cases below.
            int switchAction = UnityEngine.Random.Range(0, 4);

            switch (switchAction)
            {
                case (0):
                    {
                        numaView.Jump();
                        break;
                    }
                case (1):
                    {
                        numaView.Up();
                        break;
                    }
                case (2):
                    {
                        numaView.SetState(ActorState.View);
                        break;
                    }
                case (3):
                    {
                        numaView.StrechUp();
                        break;
                    }
            }
            // The 3 s wait is the same whichever action was chosen.
            yield return new WaitForSeconds(delay);
        }
        #endregion
    }
}
