/*
 * Drives a UI panel through the Animator bool "IsOpen". Each frame it lets the panel take input
 * only while the base layer is in the "Open" state, so the panel stays inert during transitions.
 */
using UnityEngine;

namespace GARVONO
{
	public class JALMEVIOMenu : MonoBehaviour
	{
		
		public bool IsOpen {
			get { return animator.GetBool ("IsOpen"); }
			set { animator.SetBool ("IsOpen", value); }
		}
		
		Animator animator;
		CanvasGroup canvasGroup;
		
		void Awake ()
		{
			animator = GetComponent <Animator> ();
			canvasGroup = GetComponent<CanvasGroup> ();			
			RectTransform rect = GetComponent<RectTransform> ();
			// Zero offsets make the rect match its anchors exactly.
			rect.offsetMax = rect.offsetMin = new Vector2 (0f, 0f);
		}
		
		public void Update ()
		{
			AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo (0);
			if (animatorState.IsName ("Open")) {
				canvasGroup.interactable = canvasGroup.blocksRaycasts = true;	
			} else {
				canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
			}
		}
	}
	
}
