/*
 * Owns a set of TravelTrack objects. SetInfo resets every track and starts one coroutine that,
 * once a second, asks each track to respawn its enemy if it is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mvc;
using Common;

namespace Game
{
    public class TravelTracks : View
    {
        // Инициализация переменных
        public TravelTrack[] travelTracks;
        Coroutine lastRoutine;

        #region UNITY METHODS
        // Use this for initialization
        void Start()
        {
        }
        #endregion

        public void SetInfo()
        {
            // Stops the previous poll loop before a new one is started.
            EndCourotine(lastRoutine);
            if (travelTracks != null && travelTracks.Length > 0)
            {
                foreach (TravelTrack track in travelTracks)
                {
                    track.SetInfo();
                }
            }
            lastRoutine = StartCoroutine(CheckTravels());
        }

        IEnumerator CheckTravels()
        {
            float delay = 1f;
            if (travelTracks != null && travelTracks.Length > 0)
            {
                while (true)
                {
                    foreach (TravelTrack track in travelTracks)
                    {
                        track.CheckEnemy();
                    }
                    yield return new WaitForSeconds(delay);
                }
            }
            else
            {
                // With no tracks, the coroutine ends after one frame.
                yield return null;
            }
        }       
    }
}
