/*
 * Element subclass that adds EndCourotine, which passes a coroutine to StopCoroutine only when the
 * coroutine is non-null.
 */
using UnityEngine;

namespace mvc
{
    public class View : Element
    {
        public View()
            : base()
        {
        }

        public void EndCourotine(Coroutine courotine)
        {
            if (courotine != null)
            {
                this.StopCoroutine(courotine);
            }
        }
    }
}
