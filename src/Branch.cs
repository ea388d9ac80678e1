/*
 * A branch sticking out of a branched log. Hits lower its health, and at zero or below it is
 * unparented and thrown off with a Rigidbody. It can also flash a damage colour on its materials,
 * tweened back to the stored start colours with DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class Branch : MonoBehaviour
{
    public BranchedLog parentLog;

    public int currentHealth = 2;

    public MeshRenderer[] meshRenderers;
    public Collider[] colliders;

    public bool isPlayingAnimation;
    public Tweener animationTweener;

    public struct MaterialColors
    {
        public Material material;
        public Color color;
    }
    public System.Collections.Generic.Dictionary<MeshRenderer, System.Collections.Generic.List<MaterialColors>> startColors;

    [HideInInspector]
    public Color targetDamagedColor;
    static DG.Tweening.Core.DOGetter<float> cr;

    public void Initialize(BranchedLog log)
    {
        parentLog = log;
    }

    /// <summary>
    /// With the default health of 2, damage of 1 detaches the branch on the second hit.
    /// </summary>
    public void GetDamage(int damage, Color damagedColor)
    {
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            DetachBranch();
        }
    }

    void DetachBranch()
    {
        // Temporary parenting to root
        transform.SetParent(null);
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        // Pushes along the branch's forward axis, pulls down harder, and adds a random spin with
        // each torque component between 0 and 20.
        rb.AddForce(transform.forward * 50f);
        rb.AddForce(-Vector3.up * 200f);
        rb.AddTorque(new Vector3(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)) * 20f);
    }

    void BranchDamageAnimation(Color damagedColor)
    {
        if (isPlayingAnimation)
        {
            // Completes the running tween and restores the start colours, since a percent of 0
            // ignores the target colour, so a new hit starts from a clean state.
            animationTweener.Kill(true);
            SetAllMaterialsColor(Color.white, 0f);
        }
        isPlayingAnimation = true;
        targetDamagedColor = damagedColor;

        // Tweens x from 1 down to 0 over 0.2 s, so the materials jump to the damaged colour and
        // fade back to their start colours.
        animationTweener = DOTween.To(() =>
        {
            return 1f;
        }, (x) =>
        {

            SetAllMaterialsColor(targetDamagedColor, x);
        }, 0f, 0.2f);
    }

    public void SetAllMaterialsColor(Color targetColor, float fromStartToTargetPercent)
    {
        // Assumes the first startColors.Count mesh renderers are all keys of startColors.
        for (int i = 0; i < startColors.Count; i++)
        {
            for (int j = 0; j < startColors[meshRenderers[i]].Count; j++)
            {
                startColors[meshRenderers[i]][j].material.color = Color.Lerp(startColors[meshRenderers[i]][j].color, targetColor, fromStartToTargetPercent);
            }
        }
    }
}
