/*
 * Shows the skill description object only while a pointer is held down on this element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSkillInfo : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject skillDescription;

    public void OnPointerDown(PointerEventData eventData)
    {
        skillDescription.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        skillDescription.SetActive(false);
    }
}
