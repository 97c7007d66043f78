/*
 * Component driving a DRCustomCharacter: Load stores the info, ReLoad builds it, and the finished
 * character is parented here and announced by message.
 */
using UnityEngine;
using System.Collections;

public class DRCustomCharacterLoader : MonoBehaviour
{
	[SerializeField]
	DRCustomCharacterInfo charInfo;
	
	// メンバ変数
	const string CallWhenGeneratedMethodName = "OnGenerateFinished";
	bool loaded;
	DRCustomCharacter customChar;
	
	// ゲッタ
	public bool IsLoaded { get { return loaded; } }
	public GameObject Character { get { return customChar.Character; } }
	public DRCustomCharacterInfo CharacterInfo { get { return charInfo; } }
	
	// コンポーネント
	void Awake()
	{
		customChar = new DRCustomCharacter();
	}
	
	void OnFinishScene()
	{
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Stores only a non-null info and clears IsLoaded; nothing is built until ReLoad.
	/// </summary>
	public void Load(DRCustomCharacterInfo info)
	{
		if(CustomCharacterInfoCheck(info))
		{
			charInfo = info;
			loaded = false;
		}
	}

	public void ReLoad()
	{
		if(CustomCharacterInfoCheck(charInfo))
		{
			loaded = false;
			GenerateCharacter();
		}
	}
	
	private bool CustomCharacterInfoCheck(DRCustomCharacterInfo info)
	{
		if(info == null){ return false; }
		return true;
	}

	private void GenerateCharacter()
	{
		// This runs synchronously first because the coroutines read the loaded objects
		// immediately; each later coroutine polls a flag set by the step before it.
		customChar.GenerateStartSetting(charInfo, transform);
		StartCoroutine(customChar.GenerateWait(charInfo));
		StartCoroutine(customChar.GenerateAll(charInfo));
		StartCoroutine(GenerateWait());
	}
    private IEnumerator GenerateWait()
    {
        while (!customChar.IsGenerateComplete)
        {
            yield return 0;
        }
		
		GameObject character = customChar.Character;
		character.transform.parent = transform;
		loaded = true;
		// Sends OnGenerateFinished with the character to this object and its children; objects
		// without that method are skipped.
		gameObject.BroadcastMessage(CallWhenGeneratedMethodName, character, SendMessageOptions.DontRequireReceiver );
    }
}
