/*
 * Runs the base window's unit-data tween every frame and refreshes the level and sub-data labels
 * when the global calculate manager raises its tween-start events. Subscriptions are added in
 * OnEnable and removed in OnDisable, so a disabled window gets no events. The overrides only call
 * the base versions.
 */
using UnityEngine;
using DRData;

public class DRInviteUserData : DRUserDataWindowBase {
		
		void Update()
		{
				UpdateUnitDataTween();
		}
		
		void OnEnable()
		{
				DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
				DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
		}

		void OnDisable()
		{
				// Removing the handlers here keeps the static events from holding on to this
				// window after it is disabled or destroyed.
				DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
				DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
		}
		
		protected override void SettingLevelLabel()
		{
				base.SettingLevelLabel();
		}
		protected override void SettingSubDataLabel()
		{
				base.SettingSubDataLabel();
		}
		
		protected override void UpdateUnitDataTween()
		{
				base.UpdateUnitDataTween();
		}
}
