using UnityEngine;
using System;

public class SpriteAnimation : MonoBehaviour
{
	public bool Looping;	// Determine whenever animation should loop
    public bool Randomize;  // Determine whenver animation should be randomized

	// Tile count size
	public Vector2 Tiles;

	// Animation timing list
	public float[] TimeList;

    private SpriteAnimState animState;
	private Material targetMaterial;	// Material target
	private Vector2 textureOffset;	// Current texture offset

	private float animTime;	// Current cumulative playing time
	private int animStep;	// Current animation step

    enum SpriteAnimState
    {
        Start,
        Play,
        Stop,
    }

    void Awake()
    {
        targetMaterial = renderer.material;
        animState = SpriteAnimState.Start;
    }

    void Update()
    {
        switch(animState){
            case SpriteAnimState.Start: InternalStart();    break;
            case SpriteAnimState.Play:  InternalPlay();     break;
            case SpriteAnimState.Stop:  InternalStop();     break;
        }
    }

    void InternalStart()
    {
        InitTextureSetting();
        animState = SpriteAnimState.Play;
    }

    void InternalPlay()
    {
		animTime += Time.deltaTime;

		if (animTime > TimeList[animStep])
		{
            // Change animation step
			animTime = 0;
			animStep++;
			
			if (animStep == TimeList.Length)
			{
                // Loop or stop?
                if (Looping)
                {
                    animStep = 0;
                }
                else
                {
                    animState = SpriteAnimState.Stop;
				    return;
                }
			}

            // Apply new offset immediate
            targetMaterial.mainTextureOffset = GetTextureOffset(animStep);
		}
    }

    void InternalStop()
    {

    }

	void InitTextureSetting()
	{
		animTime = 0;
        if(Randomize)
        {
            animStep = UnityEngine.Random.Range(0, TimeList.Length);
        }
        else
        {
            animStep = 0;
        }

		targetMaterial.mainTextureScale = GetTextureScale();
		targetMaterial.mainTextureOffset = GetTextureOffset(animStep);
	}

	// Get scale size for each tile
	private Vector2 GetTextureScale()
	{
		return new Vector2() 
		{ 
			x = 1 / Tiles.x,
			y = 1 / Tiles.y			
		};
	}

	// Calculate offset according to target index
	private Vector2 GetTextureOffset(int index)
	{
		return new Vector2() 
		{ 
			x = index % (int)Tiles.x / Tiles.x,
			y = 1 - ((index / (int)Tiles.x) + 1) / Tiles.y
		};
	}
	
}
