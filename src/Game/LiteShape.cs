/*
 * A slim copy of a shape, holding its id, drawing and five stat percentages on top of the Subject
 * fields.
 */
namespace Game
{
    public class LiteShape : Subject
    {
        public int id;
        public Drawing drawing;
        public int luckPercent;
        public int defPercent;
        public int cargoPercent;
        public int speedPercent;
        public int healthPercent;
    }
}
