/*
 * Builds a rigged, animated character from asset-bundle parts in three stages that must run in
 * order. GenerateStartSetting starts asynchronous loads of the body, an optional head, the
 * materials and the animation-name list. GenerateWait polls those loads frame by frame, then loads
 * every named clip, writes weapon types into the info and raises IsGenerateReady. GenerateAll
 * waits on that flag, assembles the model, attaches materials and animations, and raises
 * IsGenerateComplete. The stages share the loaded objects through the m_ fields, and
 * IsMultiModelUnit and IsMultiMaterialUnit of the info decide which parts take part.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 種族、属性毎に異なるBodyModelを使うことがある魔王討伐の特性を踏まえて、
/// BodyModelとAnimationをロードするクラス
/// </summary>
[System.Serializable]
public class DRCustomCharacter
{
	private const string DRCC_MESH_ROOT_NAME        = "mesh";
	private const string DRCC_FACE_MESH_NAME        = "face";
	private const string DRCC_BONE_ROOT_NAME        = "sk_root";
	private const string DRCC_BONE_HEAD_NAME        = "j_head";

	private const string DRCC_BODY_MATERIAL_NAME    = "body";
	private const string DRCC_FACE_MATERIAL_NAME    = "face";
	private const string DRCC_HEAD_MATERIAL_NAME    = "head";
	private const string DRCC_BODY_INSTANCE_NAME    = "DRCustomCharacter";
	private const string DRCC_SKINNEDMESH_NAME      = "DRSkinnedMesh";

	/// <summary>
	/// Resource path of the shared skeleton, with the bone ID padded to three digits: bone ID 12
	/// gives "Animation/chr_s012".
	/// </summary>
	private const string DRCC_BASEMODEL_RESOURCE_FORMAT = "Animation/chr_s{0:d3}";
	/// <summary>
	/// Prefix of the facial clips; AddFacialAnimationComponentWithClips appends a two-digit index,
	/// so the paths run from FacialAnimation00 to FacialAnimation03.
	/// </summary>
	private const string DRCC_FACEANIM_RESOURCE_PATH    = "Facial/FacialAnimation";

    // 武器の名称決定に利用するアニメーション名
    private const string ShotName = "_shot_atk";
    /// <summary>
    /// ShotName and AttackName are searched for in the loaded animation names, and GenerateWait
    /// takes the three characters just before a match as the shot or attack weapon type.
    /// </summary>
    private const string AttackName = "_skill_act_atk_a";
    
	// 最終生成オブジェクト
	private GameObject m_character;
	
	// バウンドしてきたオブジェクト保持用
	private GameObject 	m_bodyObj;
	private GameObject 	m_faceObj;
	private GameObject 	m_headObj;
	
	// バウンドしてきたマテリアル保持用
	private Material m_bodyMat;
	private Material m_headMat;
	private Material m_faceMat;
	
	// バウンドしてきた顔メッシュトランスフォーム
	private Transform m_meshLocator;
	
	// バウンドしてきたアニメーション
	private DRAssetBundleUtility.LoadingAnimClip[] 	m_animClips;
	/// <summary>
	/// Holds the clip names; it is filled asynchronously, and GenerateWait treats a non-null
	/// AnimationNames as loaded.
	/// </summary>
	private DRAnimationNameSetting m_animSet;
	
	// ゲッタ
	public GameObject Character { get { return m_character; } }
	
	// 生成処理が完了したかどうか
	public bool IsGenerateComplete { get; protected set; }
	/// <summary>
	/// GenerateWait raises IsGenerateReady once every asset has arrived, and GenerateAll spins on
	/// it; GenerateStartSetting resets both flags.
	/// </summary>
	public bool IsGenerateReady { get; protected set; }

    public void Generate(DRCustomCharacterInfo customInfo, Transform trans)
	{
		GenerateStartSetting(customInfo, trans);
		GenerateWait(customInfo);
		GenerateAll(customInfo);
	}
	
	/// <summary>
	/// Releases the previous build: head, face and the final character are detached and destroyed
	/// at once, while the body container and the three materials are destroyed at the end of the
	/// frame. The part and material fields are then nulled so the next build starts from empty
	/// fields.
	/// </summary>
	private void ClearLoadedObjects()
	{
		UnlinkObject(m_faceObj);
		UnlinkObject(m_headObj);
		UnlinkObject(m_character);
		GameObject.Destroy(m_bodyObj);
		GameObject.Destroy(m_bodyMat);
		GameObject.Destroy(m_faceMat);
		GameObject.Destroy(m_headMat);

		m_bodyObj = null;
		m_faceObj = null;
		m_headObj = null;
		m_bodyMat = null;
		m_headMat = null;
		m_faceMat = null;
	}

	/// <summary>
	/// Detaching before DestroyImmediate takes the object out of its parent's hierarchy in the same
	/// call; null input is ignored.
	/// </summary>
	private void UnlinkObject(GameObject gobj)
	{
		if(gobj==null){return;}
		gobj.transform.parent = null;
		GameObject.DestroyImmediate(gobj);
	}

	/// <summary>
	/// Parents linkObj under linkTrans and resets its local position, rotation and scale so it sits
	/// exactly on the parent's origin; null is ignored.
	/// </summary>
	private void LinkObject(Transform linkTrans, GameObject linkObj)
	{
		if(linkObj==null){return;}
		linkObj.transform.parent = linkTrans;
		linkObj.transform.localPosition = Vector3.zero;
		linkObj.transform.localEulerAngles = Vector3.zero;
		linkObj.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Must run before GenerateWait, which reads m_bodyObj and the materials straight away. Each
	/// Async call returns immediately with an object that is filled later, and a body left over
	/// from an earlier build triggers ClearLoadedObjects first.
	/// </summary>
	public void GenerateStartSetting(DRCustomCharacterInfo customInfo, Transform parent)
	{
		if(m_bodyObj!=null){ ClearLoadedObjects(); }
		IsGenerateReady = false;
		IsGenerateComplete = false;
		
		// ボディオブジェクトロード
		m_bodyObj = DRUtility.AsyncLoadAssetBundle(
		    DRConstant.DetailedAssetBundleType.PrefUnitModelBody, 
		    new StringBuilder(customInfo.BodyModelPath), 
		    parent, 
		    null);
			
		// GenerateWait counts this material as loaded once it has a main texture; the head and
		// face materials follow the same rule.
		m_bodyMat = DRUtility.AsyncLoadUnitMaterial(
		    DRConstant.DetailedAssetBundleType.TexUnitModelBody, 
		    new StringBuilder(customInfo.BodyMaterialPath),
		    null);

		// 頭オブジェクトロード
		if(customInfo.IsMultiModelUnit)
		{
			m_headObj = DRUtility.AsyncLoadAssetBundle(
			    DRConstant.DetailedAssetBundleType.PrefUnitModelHead, 
			    new StringBuilder(customInfo.HeadModelPath), 
			    parent, 
			    null);
				
			m_headMat = DRUtility.AsyncLoadUnitMaterial(
			    DRConstant.DetailedAssetBundleType.TexUnitModelHead, 
			    new StringBuilder(customInfo.HeadMaterialPath),
			    null);
		}
		
		// 顔マテリアルロード
		if(customInfo.IsMultiMaterialUnit)
		{
			m_faceMat = DRUtility.AsyncLoadUnitMaterial(
			    DRConstant.DetailedAssetBundleType.TexUnitModelFace, 
			    new StringBuilder(customInfo.FaceMaterialPath),
			    null);
		}
		
		// アニメーションスクリプトロード
		m_animSet = DRUtility.AsyncLoadAnimationNameSetting(
		    DRConstant.DetailedAssetBundleType.ScriptUnitModelBody, 
		    new StringBuilder(customInfo.BodyModelPath),
		    null);
	}
	
	/// <summary>
	/// Coroutine in which each yield return 0 resumes on the next frame. A model counts as loaded
	/// when its container has a child, and a material counts when it has a main texture. The head
	/// and face checks run only for units whose flags made GenerateStartSetting request those
	/// parts.
	/// </summary>
	public IEnumerator GenerateWait(DRCustomCharacterInfo customInfo)
	{
		// ボディオブジェクトまで降りてくる
		Transform BodyTransform = m_bodyObj.transform;
		while(BodyTransform.childCount == 0){ yield return 0; }
		while(m_bodyMat.mainTexture == null){ yield return 0; }
		
		// 頭オブジェクトまで来てたらまで降りてくる
		if(customInfo.IsMultiModelUnit)
		{
			Transform HeadTransform = m_headObj.transform;
			while(HeadTransform.childCount == 0){ yield return 0; }
			while(m_headMat.mainTexture == null){ yield return 0; }
		}
		
		// 顔マテリアルが必用となってるユニットなら顔が吸い込まれ終わるまで待つ
		if(customInfo.IsMultiMaterialUnit)
		{
			while(m_faceMat.mainTexture == null){ yield return 0; }
		}
		
		// アニメーションスクリプトが降りてくるまで待つ
		while(m_animSet.AnimationNames == null){ yield return 0; }
		
		// アニメーションが降りてくるまで待つ
		m_animClips = new DRAssetBundleUtility.LoadingAnimClip[m_animSet.AnimationNames.Length];
		
		// Clip loads can only start here, after the name list has arrived; there is one request
		// per name, kept in the same order as AnimationNames.
		for(int i = 0, imax = m_animClips.Length; i < imax; ++i)
		{
			m_animClips[i] = DRUtility.AsyncLoadAnimationClip(
			    DRConstant.DetailedAssetBundleType.AnimUnitModelBody,
				new StringBuilder(m_animSet.AnimationNames[i]),
				null);
		}
		
		while(true)
		{
            // The loop ends only when every clip request has produced a clip; an empty name list
            // passes at once.
            if(System.Array.TrueForAll(m_animClips, (clip) => { return clip.Clip != null; }))
            {
                break;
            }
			yield return 0;
        }

        bool isSearchShotWpn = true;
        bool isSearchAtkWpn = true;
        // Names are scanned from last to first, so the last matching name in the list sets each
        // weapon type. Each search stops after its first hit, and the loop ends once both are
        // found. For the name "a_gun_shot_atk", IndexOf returns 5 and Substring(2, 3) gives "gun".
        // A type with no matching name keeps its previous value.
        for (int i = m_animSet.AnimationNames.Length - 1; i >= 0; --i)
        {
            if (isSearchShotWpn)
            {
                int findIndex = m_animSet.AnimationNames[i].IndexOf(ShotName);
                if (findIndex >= 0)
                {
                    customInfo.ShotWeaponType = m_animSet.AnimationNames[i].Substring(findIndex - 3, 3);
                    isSearchShotWpn = false;

                    if (!isSearchAtkWpn)
                    {
                        break;
                    }
                    // continue skips the attack check for a name that has already matched the shot
                    // suffix.
                    continue;
                }
            }

            if (isSearchAtkWpn)
            {
                int findIndex = m_animSet.AnimationNames[i].IndexOf(AttackName);
                if (findIndex >= 0)
                {
                    customInfo.AttackWeaponType = m_animSet.AnimationNames[i].Substring(findIndex - 3, 3);
                    isSearchAtkWpn = false;

                    if (!isSearchShotWpn)
                    {
                        break;
                    }
                }
            }
        }

		// The flag is raised only after the weapon types are written, so anything waiting on it
		// reads their final values.
		IsGenerateReady = true;
    }
	
	public IEnumerator GenerateAll(DRCustomCharacterInfo customInfo)
	{
		// 全部降りてくるまで待つ
		while(!IsGenerateReady){ yield return 0; }
		
		// ----------------------------------------------
		// ボディのオブジェクトスケルトンを作る
		// ----------------------------------------------
		GameObject bodyObj	= m_bodyObj.transform.GetChild(0).gameObject;
		// The loaded prefab is the container's first child; moving it up to the container's parent
		// before destroying the container keeps the prefab alive and in place.
		bodyObj.transform.parent = m_bodyObj.transform.parent;
		GameObject.Destroy(m_bodyObj);
		yield return 0; // 念のため1フレーム空けてる
		
		// マテリアルをセット
		m_bodyMat.name = DRCC_BODY_MATERIAL_NAME;
		// Only the first SkinnedMeshRenderer found under the body receives the body material.
		bodyObj.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial = m_bodyMat;
		yield return 0;
		
		// 顔マテリアルがある場合はマテリアルをセット
		if(customInfo.IsMultiMaterialUnit)
		{
			// トランスフォームを探す
			Transform faceTrans = null;
			// Inactive objects are included, and the first transform named "face" wins. If no such
			// transform exists, or it has no SkinnedMeshRenderer, the face material is not applied
			// and m_meshLocator stays unchanged.
			Transform[] transArray = bodyObj.GetComponentsInChildren<Transform>(true);
			for(int i = 0, imax = transArray.Length; i < imax;++i)
			{
				if(transArray[i].name != DRCC_FACE_MATERIAL_NAME){ continue; }
				faceTrans = transArray[i];
				break;
			}
			yield return 0;
			
			GameObject faceObj = (faceTrans==null) ? null : faceTrans.gameObject;
			SkinnedMeshRenderer faceMesh = (faceObj==null) ? null : faceObj.GetComponent<SkinnedMeshRenderer>();
			if(faceMesh != null)
			{
				m_faceMat.name = DRCC_FACE_MATERIAL_NAME;
				faceMesh.material = m_faceMat;
				// Remembered as the target for the facial animation added at the end; it is
				// replaced below when the parts are combined.
				m_meshLocator = faceMesh.transform;
			}
			yield return 0;
		}

		// ----------------------------------------------
		// 多重種族対応ユニットだった場合は、IDからベースモデルと頭部と腕の結合処理を行う
		// ----------------------------------------------
		if(customInfo.IsMultiModelUnit)
		{
			// ヘッドのオブジェクトスケルトンを作る
			GameObject headObj	= m_headObj.transform.GetChild(0).gameObject;
			// The head prefab is promoted the same way as the body, then takes the body's local
			// scale so that both parts match.
			headObj.transform.parent = m_headObj.transform.parent;
			GameObject.Destroy(m_headObj);
			yield return 0;
			
			// スケールをボディからもらう
			headObj.transform.localScale = bodyObj.transform.localScale;
			
			// マテリアルをセット
			m_headMat.name = DRCC_HEAD_MATERIAL_NAME;
			// Unlike the body, .material is used here, which gives the head renderer its own
			// material instance.
			headObj.GetComponentInChildren<SkinnedMeshRenderer>().material = m_headMat;
			yield return 0;
			
			// ベースになるスケルトンを作る
			GameObject baseModel = InstantiateSkinnedmeshBaseModel(customInfo.BoneID);
			// When the bone ID is excluded or the skeleton resource is missing, the body is used
			// as the character and the head is kept under it.
			if(baseModel != null)
			{
				// The combined renderer sits on the skeleton's first child, which becomes the
				// facial-animation target. The separate body and head objects are destroyed
				// because their meshes are merged into the new one.
				m_character = CombineSkinnedMeshRenderer(baseModel, new GameObject[]{bodyObj, headObj});
				m_meshLocator = m_character.transform.GetChild(0);
				GameObject.Destroy(headObj);
				GameObject.Destroy(bodyObj);
			}
			else
			{
				m_character = bodyObj;
				LinkObject(bodyObj.transform, headObj);
			}
			
			yield return 0;
		}
		else
		{
			// 通常はそのまま
			m_character = bodyObj;
		}
		
		// --------------------------------------------------------------------------
		// Animationを生成
		// --------------------------------------------------------------------------
		yield return 0;
		// Clips go onto the final character: the combined skeleton for multi-model units, and the
		// body otherwise.
		AddAnimationComponentWithClips(m_character, m_animClips);

	    if (customInfo.IsMultiMaterialUnit)
	    {
	        // Facial animation reads the face material's texture size; when no face target was
	        // found, the call returns without adding anything.
	        AddFacialAnimationComponentWithClips(m_meshLocator, m_faceMat);
	    }
		
		IsGenerateComplete = true;
		yield break;
	}

	// アニメーションをモデルに追加
	private void AddAnimationComponentWithClips(GameObject targetObject, DRAssetBundleUtility.LoadingAnimClip[] clips)
	{
		// An existing Animation component is reused, or one is added. Each clip is registered
		// under its own name, and its array slot is cleared once it is added.
		Animation anim = targetObject.animation ?? targetObject.AddComponent<Animation>();

		for(int i = 0; i < m_animClips.Length; ++i)
		{
			anim.AddClip(clips[i].Clip, clips[i].Clip.name);
			clips[i] = null;
		}
		
		clips = null;
	}
	
	// 表情アニメーションをモデルに追加
	private void AddFacialAnimationComponentWithClips(Transform faceTransform, Material faceMaterial)
	{
		if(faceTransform == null){ return; }
		DRFacialAnimation facial = faceTransform.gameObject.AddComponent<DRFacialAnimation>();

		for(int i = 0; i < 4; ++i)
		{
			// Indices 0 to 3 give FacialAnimation00 to FacialAnimation03; missing resources are
			// skipped, so the component may end up with fewer than four clips.
			DRFacialAnimationClip clip = Resources.Load(DRCC_FACEANIM_RESOURCE_PATH + i.ToString("D2")) as DRFacialAnimationClip;
			if(clip == null){ continue; }
			facial.AddClip(clip);
		}
		
		// Tiles takes the face texture's pixel width and height; a 512x256 texture gives (512,
		// 256).
		facial.Tiles = new Vector2(faceMaterial.mainTexture.width, faceMaterial.mainTexture.height);
		faceTransform = null;
	}

	// SkinnedMeshRendererのベースとなるスケルトンを作成
	private GameObject InstantiateSkinnedmeshBaseModel(int boneId)
	{
		// 貧民、NPCは対象外にする
		if(boneId == 3 || boneId == 4 ){ return null; }
		
		// スケルトンをResourcesからひっぱって複製する
		string fileName = string.Format(DRCC_BASEMODEL_RESOURCE_FORMAT, boneId);
		// The clone is renamed to the fixed instance name only when Instantiate produced a
		// GameObject. Otherwise null reaches GenerateAll, which then keeps the body and head as
		// separate objects.
		GameObject baseModel = GameObject.Instantiate(Resources.Load(fileName)) as GameObject;
		if(baseModel != null)
		{ 
			baseModel.name = DRCC_BODY_INSTANCE_NAME; 
		}
		
		// 帰ってくる
		return baseModel;
	}
	
	// 一つの結合用スケルトンにパーツ用のSkinnedMeshRendererを複製乗算して生成し、顔と結合
	private GameObject CombineSkinnedMeshRenderer(GameObject baseModel, GameObject[] combineObjects)
	{
		// 結合用のリスト
		List<Transform>  bones = new List<Transform>();
		List<Material>   materials = new List<Material>();
		List<CombineInstance> combines = new List<CombineInstance>();
		
		// Every transform under the skeleton, inactive ones included, is a candidate bone, and
		// part bones are matched to them by name only.
		List<Transform> transforms = new List<Transform>(baseModel.GetComponentsInChildren<Transform>(true));

		// 結合用スケルトンに子オブジェクトでSkinnedMeshRendererコンポーネントを生成
		SkinnedMeshRenderer skinnedMesh = baseModel.transform.GetChild(0).gameObject.AddComponent<SkinnedMeshRenderer>();
		
		// 結合パーツを回す
		foreach(GameObject target in combineObjects)
		{
			// SkinnedMehsRendererはChildに入ってくるよ
			SkinnedMeshRenderer[] meshArray = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			// Each renderer with a mesh contributes all its shared materials and one
			// CombineInstance per submesh, in order. Material i therefore lines up with submesh i
			// of the merged mesh when each mesh has one material per submesh.
			for(int i = 0, imax = meshArray.Length; i < imax; ++i)
			{
				// メッシュがない場合は無視
				if(meshArray[i].sharedMesh == null){ continue; }
				
				// マテリアルはポインタの配列を持たせておく
				materials.AddRange(meshArray[i].sharedMaterials);
				
				for(int j = 0, jmax = meshArray[i].sharedMesh.subMeshCount; j < jmax; ++j)
				{
					CombineInstance combine;
					combine = new CombineInstance();
					combine.mesh = meshArray[i].sharedMesh;
					combine.subMeshIndex = j;
					combines.Add(combine);

					// Each part bone is replaced by the first skeleton transform with the same
					// name; a bone with no match adds nothing.
					foreach(Transform bone in meshArray[i].bones)
					{
						foreach(Transform transform in transforms)
						{
							if(transform.name != bone.name)
								continue;
							bones.Add(transform);
							break;
						}
					}
				}
			}
		}
		
		// With no usable meshes, the renderer stays on the skeleton without a mesh. mergeSubMeshes
		// false keeps one submesh per CombineInstance to match the material list, and useMatrices
		// false ignores the parts' transforms.
		if(combines.Count != 0)
		{
			// 結合用メッシュを生成
			skinnedMesh.sharedMesh = new Mesh();
			skinnedMesh.sharedMesh.name = DRCC_SKINNEDMESH_NAME;
			skinnedMesh.sharedMesh.CombineMeshes(combines.ToArray(), false, false);
			
			skinnedMesh.bones = bones.ToArray();
			skinnedMesh.sharedMaterials = materials.ToArray();
			skinnedMesh.castShadows = false;
			skinnedMesh.receiveShadows = false;
		}
		
		// 帰ってくる
		return baseModel;
	}
}
