/*
 * Adds nothing to UIInput, so it behaves exactly like the base input.
 */
using UnityEngine;

public class UIInputSaved : UIInput {
	
}
