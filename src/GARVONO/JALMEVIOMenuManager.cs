/*
 * Tracks one current menu: ShowMenu closes it before opening the given one. MenuToggle and Close
 * act on whichever menu was last shown, so one must have been shown or assigned first.
 */
using UnityEngine;

namespace GARVONO
{
	public class JALMEVIOMenuManager : MonoBehaviour
	{
		public JALMEVIOMenu CurrentMenu;
		public bool InitMenu = false;

		// Use this for initialization
		public void Start ()
		{
		}
		
		public void ShowMenu (JALMEVIOMenu menu)
		{
			if (CurrentMenu != null && CurrentMenu.IsOpen) {
				CurrentMenu.IsOpen = false;
			}
			
			CurrentMenu = menu;
			CurrentMenu.IsOpen = true;
		}
		
		public void MenuToggle ()
		{
			CurrentMenu.IsOpen = !CurrentMenu.IsOpen;
		}
		
		public void Close ()
		{
			CurrentMenu.IsOpen = false;
		}
	}
	
}
