/*
 * Scales a particle system's mesh over time along three axis curves around a pivot. Every update
 * starts from the original vertices, shifts them by minus PivotPosition, multiplies each axis by
 * its curve value and writes the result to the renderer's mesh copy. The curves are sampled at
 * animTime divided by startLifetime. animTime follows the system's time within its duration and
 * then accumulates frame delta.
 */
using UnityEngine;

public class ParticleMeshAnimation : A_ParticleMeshEffect
{
    public float Scale = 1.0f;
    
	public AnimationCurve ScaleCurveX;
	public AnimationCurve ScaleCurveY;
	public AnimationCurve ScaleCurveZ;
	// 通常は原点位置(0, 0, 0)となります。
	public Vector3 PivotPosition;



    public DRTime.Group? TimeGroup { get; set; }

    private Matrix4x4 moveMatrix;
    private Matrix4x4 scaleMatrix;
    private Vector3[] vertex;
    private float animTime = 0;

    void Reset()
    {
        ScaleCurveX = AnimationCurve.Linear(0, 0, 1, 1);
        ScaleCurveY = AnimationCurve.Linear(0, 0, 1, 1);
        ScaleCurveZ = AnimationCurve.Linear(0, 0, 1, 1);
        Scale = 1.0f;
        PivotPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Also re-enables updates after LateUpdate turned them off when the system stopped.
    /// </summary>
    public void ResetAnimation()
    {
        animTime = 0;
        SetPivotMoveMatrix();
        isMeshEffectEnabled = true;
    }

    protected override void AwakeEffect()
    {
        ResetAnimation();
    }

    protected override void UpdateEffect()
    {
        float dt = TimeGroup.HasValue ? DRTime.deltaTime[(int)TimeGroup.Value] : Time.deltaTime;
        vertex = currentParticleMesh.vertices;

        if (particleSystem.time > particleSystem.duration)
        {
            animTime += dt;
        }
        else
        {
            animTime = particleSystem.time;
        }

        // With the Reset curves (linear 0 to 1), a startLifetime of 2 and an animTime of 1 give a
        // scale of 0.5 on every axis.
        scaleMatrix[0, 0] = ScaleCurveX.Evaluate(animTime / particleSystem.startLifetime);
        scaleMatrix[1, 1] = ScaleCurveY.Evaluate(animTime / particleSystem.startLifetime);
        scaleMatrix[2, 2] = ScaleCurveZ.Evaluate(animTime / particleSystem.startLifetime);
        scaleMatrix[3, 3] = 1;

        for (int i = 0; i < vertex.Length; ++i)
        {
            vertex[i] = ConvertVector4ToVector3(scaleMatrix * moveMatrix * ConvertVector3ToVector4(vertex[i]));
        }

        currentParticleRenderer.mesh.vertices = vertex;
        
    }

    private void SetPivotMoveMatrix()
    {
        //移動行列
        moveMatrix = Matrix4x4.identity;
        moveMatrix.SetColumn(3, ConvertVector3ToVector4(-1.0f * PivotPosition));
    }
}
