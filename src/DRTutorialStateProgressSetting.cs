/*
 * A component with no fields or behavior beyond an empty constructor.
 */
using UnityEngine;

public class DRTutorialStateProgressSetting : MonoBehaviour
{
    public DRTutorialStateProgressSetting()
    {
    }
}
