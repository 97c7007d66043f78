/*
 * Wraps a pooled shield skill icon made of two sprites, found by child name, and an animation
 * component. SetSpriteName gives both sprites the same sprite. Start activates the object, enables
 * the sprites and the animation, and sets the animation to its In state. Despawn resets the
 * animation, disables it, and parks the object inactive under the recycle manager.
 */
using UnityEngine;


public class DRRecycleShieldIcon
{
    public DRRecycleShieldIcon(GameObject obj)
    {
		Obj = obj;

        MyTransform = obj.transform;

        // FindChild yields null when no child has that name, so the object must have children
        // named MainSprite and SubSprite.
        MainSprite = MyTransform.FindChild("MainSprite").GetComponent<UISprite>();

        SubSprite = MyTransform.FindChild("SubSprite").GetComponent<UISprite>();

        Anim = obj.GetComponent<DRShieldSkillIconAnim>();

		Obj.SetActive( false );
    }

	public GameObject Obj { get; protected set; }
    public Transform MyTransform { get; protected set; }

    public UISprite MainSprite { get; protected set; }
    public UISprite SubSprite { get; protected set; }

    public DRShieldSkillIconAnim Anim { get; protected set; }

	public void SetSpriteName( string name )
	{
		MainSprite.spriteName = name;
		SubSprite.spriteName = name;
	}

	public void Start()
	{
		Obj.SetActive( true );

		MainSprite.enabled = true;
		SubSprite.enabled = true;

		Anim.enabled = true;
		Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.In);
	}

	public void Despawn()
	{
        MainSprite.enabled = false;
        SubSprite.enabled = false;
        Anim.Reset();
        Anim.enabled = false;
        MyTransform.parent = DRObjectRecycleManager.Inst.transform;

		Obj.SetActive( false );
	}

	public void Destroy()
	{
        MainSprite = null;
        SubSprite = null;
        Anim = null;
        MyTransform = null;
        // The object is destroyed after the references are dropped; the wrapper cannot be used
        // afterwards.
        GameObject.Destroy(Obj);
        Obj = null;
	}
}
