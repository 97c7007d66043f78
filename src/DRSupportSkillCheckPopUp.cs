/*
 * Popup that shows a support skill description, turning each literal backslash-n pair in the text
 * into a line break.
 */
#region Using Directives

using System;

using UnityEngine;

#endregion

public class DRSupportSkillCheckPopUp : DRPopUpWindowBase
{
    #region Public Vars

    public UILabel RefDescriptionLabel;

    #endregion

    #region Own Functions

    public void Initialize(string description)
    {
        this.RefDescriptionLabel.text = description.Replace("\\n", "\n");
    }

    #endregion
}
