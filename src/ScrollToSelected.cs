/*
 * On Android TV, sets the parent ScrollRect's position every frame so the element the EventSystem
 * has selected stays in view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollToSelected : MonoBehaviour 
{
	
	void Update () 
	{
		if(DetectAndroidTV.IsAndroidTV())
			UpdateScrollToSelected();
	}
	
	void UpdateScrollToSelected ()
	{
		if (EventSystem.current == null)
			return;
		GameObject selectedObj =  EventSystem.current.currentSelectedGameObject;
		if (selectedObj == null)
			return;
		RectTransform selectedObj_RT = selectedObj.GetComponent<RectTransform>();
		ScrollRect scroll = selectedObj.GetComponentInParent<ScrollRect>();
		if (selectedObj_RT == null || scroll == null)
			return;
		RectTransform scrollview = scroll.gameObject.GetComponent<RectTransform>();
		
		// Example: anchorMin.y 0, anchoredPosition.y -300 and sibling 2 of 10 give 300.2, then
		// 0.3002 after the division, then a normalized position of 0.6998.
		float y = scrollview.anchorMin.y - selectedObj_RT.anchoredPosition.y;
		y += (float)selectedObj_RT.transform.GetSiblingIndex()/scroll.content.transform.childCount;
		y = y/1000;
		y = Mathf.Clamp01(1f-y);
		
		scroll.verticalNormalizedPosition = y;
	}
}
