/*
 * JSON-serializable part records for a shape, parsed by Shape; a Part's v is its fill count, which
 * SetFullValue sets to 10, the cap ShapePartView uses.
 */
using System.Collections.Generic;

namespace Game
{
    [System.Serializable]
    public class Part
    {
        public int i;
        public int v;
        public float x;
        public float y;
        public float z;
        public int tir;
        public int type;

        public void SetFullValue()
        {
            v = 10;
        }
    }

    [System.Serializable]
    public class Parts
    {
        public List<Part> PartList = new List<Part>();
    }
}
