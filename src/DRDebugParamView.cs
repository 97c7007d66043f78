/*
 * Static on/off flags, all false at start, plus static write entry points, so any code can toggle
 * or call them without finding a component instance.
 */
using UnityEngine;
using UnityEngine.UI ;


using DRData ;

public class DRDebugParamView : MonoBehaviour
{
	public static bool		IsEnableDebugViewAll = false ;
	public static bool		IsEnableDamageLog = false;
	public static bool		IsEnableRecoverLog = false;
	public static bool		IsEnableResourceLog = false;
	
	public static void WriteLog( string text )
	{
	}
	
	public static void WriteDetail( DRLeaderSkillBase Skill )
	{

	}
	
	public static void WriteHP()
	{

	}
	
	public static void WriteAttack()
	{
	}
	
	public static void WriteRecover()
	{
	}
	
	public static void WriteMP()
	{

	}
	
	public static void WriteParam()
	{

	}
}
