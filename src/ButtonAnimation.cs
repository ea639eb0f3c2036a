/*
 * Gives a UI button a press effect: pointer down and up only set a target scale, and Update eases
 * the rect toward it each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public RectTransform rect;

	Vector3 originalScale;
	Vector3 minimizedScale;
	float minimizeRatio = 0.85f;
	Vector2 targetScale;

	void Reset () {
		rect = gameObject.GetComponent<RectTransform> ();
		GetComponent<Button> ().transition = Selectable.Transition.None;
	}
	
	// Use this for initialization
	void Start(){
		originalScale = rect.localScale;
		// With the 0.85 ratio, a scale of (1,1,1) shrinks to (0.85,0.85,0.85).
		minimizedScale = originalScale * minimizeRatio;
		targetScale = originalScale;
	}

	public void OnPointerDown (PointerEventData eventData) {
		targetScale = minimizedScale;
	}

	public void OnPointerUp (PointerEventData eventData) {
		targetScale = originalScale;
	}
	
	// Update is called once per frame
	void Update(){
		// At 60 fps, t is about 0.17, so each frame closes roughly a sixth of the remaining gap.
		rect.localScale = Vector2.Lerp (rect.localScale, targetScale, Time.deltaTime * 10);
	}
}
