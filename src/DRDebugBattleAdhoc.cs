using UnityEngine;


// 戦闘中のAdhocデバッグ処理の参考のため軽く置いておく
public class DRDebugBattleAdhoc : MonoBehaviour 
{
}
