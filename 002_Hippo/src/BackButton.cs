/*
 * Turns a release of the Escape key into a pointer click on this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class BackButton : MonoBehaviour
{
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler); 
		}
	}
}
