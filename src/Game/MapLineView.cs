/*
 * Draws the link between two map points. SetInfo stores the end points, sets the line renderer,
 * lays a row of platform tiles taken from the level's tunnel set along the line and places the
 * glow at the start. Update then moves the glow back and forth between the two ends every frame,
 * turning around whenever it reaches an end exactly. Until SetInfo runs, both ends are the origin
 * and the glow stays there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mvc;

namespace Game
{
    public class MapLineView : View
    {
        public LineRenderer line;
        public Transform gloweTransform;
        public float gloweSpeed = 1f;
        public Transform tileFolder;
        public GameObject platformPrefab;
        public int levelID;

        private Vector3 startPos = Vector3.zero;
        private Vector3 endPos = Vector3.zero;
        /// <summary>
        /// Spacing between the centres of neighbouring tiles along the line.
        /// </summary>
        private float tileWidth = 0.84f;

        /// <summary>
        /// True while the glow heads toward endPos, false while it returns to startPos.
        /// </summary>
        private bool isForward = true;
        private Vector3 gloweTargetPos = Vector3.zero;

        private Coroutine lastRoutine;

        #region unity methods
        private void Start()
        {

        }
        #endregion

        /// <summary>
        /// The level is used only for its id and for the tunnel set that supplies the platform
        /// prefab.
        /// </summary>
        public void SetInfo(Vector3 startPoint, Vector3 endPoint, Color color, Level level)
        {
            startPos = startPoint;
            endPos = endPoint;
            line.useWorldSpace = false;
            levelID = level.id;
            TunnelSet tunnelSet = Common.Singleton<GameManeger>.Instance.GetTunnelSet(level.tunnelSetID);
            tunnelSet.SetMapActualData(level);
            platformPrefab = Common.Singleton<GameManeger>.Instance.GetAppPrefab(tunnelSet.PlatformList[0].PrefabList[0]);
            
            isForward = true;
            gloweTransform.localPosition = startPos;

            // Only the first two positions are written, and only when the renderer already has at
            // least two.
            if (line != null && line.positionCount > 1)
            {
                line.SetPosition(0, startPos);
                line.SetPosition(1, endPos);
            }
            SetTunnel();

            // The same colour is used for the start and the end of the line.
            line.SetColors(color, color);
        }

        private void Update()
        {
            if (isForward)
            {
                gloweTargetPos = endPos;
            }
            else
            {
                gloweTargetPos = startPos;
            }
            gloweTransform.localPosition = Vector3.MoveTowards(gloweTransform.localPosition,
                                                               gloweTargetPos,
                                                               Time.deltaTime * gloweSpeed);
            // The equality holds exactly because MoveTowards returns the target once it is within
            // one step.
            if (gloweTransform.localPosition == gloweTargetPos)
            {
                isForward = !isForward;
                Delay();
            }
        }

        private IEnumerator Delay()
        {
            yield return new WaitForSeconds(Random.Range(0f, 3f));
        }

        /// <summary>
        /// The same back-and-forth motion as Update, run as a coroutine. It starts after a random 0
        /// to 3 s wait and takes a step every 0.01 s.
        /// </summary>
        private IEnumerator MoveGlowe()
        {
            yield return new WaitForSeconds(Random.Range(0f, 3f));
            while (true)
            {
                if (isForward)
                {
                    gloweTargetPos = endPos;
                }
                else
                {
                    gloweTargetPos = startPos;
                }
                gloweTransform.localPosition = Vector3.MoveTowards(gloweTransform.localPosition,
                                                                   gloweTargetPos,
                                                                   Time.deltaTime * gloweSpeed);
                if (gloweTransform.localPosition == gloweTargetPos)
                {
                    isForward = !isForward;
                }

                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// The loop runs for i = 1 to 6 and so places six tiles, at startPos plus k × 0.84 × dir
        /// for k = 0 to 5, whatever the length of the line. For start (0,0,0) and end (10,0,0) the
        /// tiles sit at x = 0, 0.84, and so on up to 4.2. When both ends are equal, dir is zero and
        /// all tiles stack at the start.
        /// </summary>
        private void SetTunnel()
        {
            int count = 7;
            Vector3 dir = (endPos - startPos).normalized;
            Vector3 tilePosition = startPos;
            Transform tile = null;
            for (int i = 1; i < count; i++)
            {
                tile = GameObject.Instantiate(platformPrefab, tileFolder, false).transform;
                tile.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                tile.localPosition = tilePosition;
                tilePosition += dir * tileWidth;
            }
        }

    }
}
