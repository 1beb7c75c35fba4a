/*
 * Empty Element subclass; BaseApplication collects these from its children.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace mvc
{
    public class Controller : Element
    {
    }
}
