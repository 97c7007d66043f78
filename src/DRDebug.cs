using UnityEngine;

public partial class DRDebug
{
	static bool _SceneNameError = false;
	
	//	条件が成立するかをチェックし、成立しなければそこでブレイクさせる。
	public static void Assert( bool condition )
	{
#if ( UNITY_EDITOR )
		if( condition == false )
		{
			System.Diagnostics.Debug.Assert( false, "Assert" ) ;
		}
#endif
	}
	

	// シーン名間違いチェック用
	public static bool SceneNameError
	{
		set
		{
		}
	}	
	
	public static void CheckWrongSceneName()
	{
	}
}
