using UnityEngine;

namespace Game
{
    /// <summary>
    /// A view component holding a private Part field; it defines no behaviour of its own.
    /// </summary>
    public class PartView : mvc.View
    {
        private Part part;

        //--------------------------------------------------------------
        // UNITY
        //--------------------------------------------------------------
        private void Start()
        {

        }
    }
}
