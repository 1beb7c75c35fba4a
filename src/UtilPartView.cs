/*
 * Clicking this object destroys its GameObject; pointer down and up events are received and do
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Game;

public class UtilPartView : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    Part part;
    // Use this for initialization
    void Start()
    {
        part = new Part();
    }

    public void OnPointerClick(PointerEventData eventData)
    {

        Destroy(gameObject);
    }
    public void OnPointerDown(PointerEventData eventData)
    {

    }
    public void OnPointerUp(PointerEventData eventData)
    {

    }
}
