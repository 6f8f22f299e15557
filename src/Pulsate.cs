/*
 * Loops a uniform scale pulse with DOTween and restores the original scale when stopped or
 * disabled. Init captures the original scale once, and DeInit kills any running sequence and
 * restores that scale. StartAnim runs both before building a new sequence, so restarting never
 * compounds the scale.
 */
using UnityEngine;
using DG.Tweening;

public class Pulsate : KTMonoBehaviour
{
    [SerializeField] [Range(0.0f, 1.0f)] private float pulseRange;
    [SerializeField] private bool playAtLaunch;
    [SerializeField] private float pulseDuration = 0.5f;
    [SerializeField] private Ease ease = Ease.Linear;

    Transform myTransform;
    Sequence pulseSeq;
    /// <summary>
    /// (-1,-1,-1) marks that the original scale has not been captured yet.
    /// </summary>
    Vector3 defaultScale = Vector3.one * -1.0f;

    void OnEnable()
    {
        if(playAtLaunch)
        {
            StartAnim();
        }
    }

    void OnDisable()
    {
        StopAnim();
    }

    void Init()
    {
        if(myTransform == null)
        {
            myTransform = gameObject.transform;
            defaultScale = myTransform.localScale;
        }
    }

    void DeInit()
    {
        if(pulseSeq != null)
        {
            pulseSeq.Kill();
            pulseSeq = null;
        }

        if(defaultScale != Vector3.one * -1.0f)
        {
            myTransform.localScale = defaultScale;
        }
    }

    public void StartAnim()
    {
        Init();

        DeInit();

        //create a new sequence
        float minVal = defaultScale.x - (defaultScale.x * pulseRange);
        // Only x is used, so a non-uniform scale becomes uniform. For example, x = 2 with range
        // 0.25 pulses between 1.5 and 2.5.
        float maxVal = defaultScale.x + (defaultScale.x * pulseRange);
        myTransform.localScale = Vector3.one * minVal;
        pulseSeq = DOTween.Sequence();
        pulseSeq.Append(myTransform.DOScale(Vector3.one * maxVal, pulseDuration)).SetEase(ease);
        pulseSeq.Append(myTransform.DOScale(Vector3.one * minVal, pulseDuration)).SetEase(ease);
        pulseSeq.SetLoops(-1, LoopType.Restart);
    }

    public void StopAnim()
    {
        DeInit();
    }
}
