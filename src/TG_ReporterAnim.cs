/*
 * Plays a reporter's face and arm animations. The requested sequence is looked up by name, and one
 * random clip is picked from each array: face clips on layer 0 and arm clips on layer 1.
 * StopSpeaking is the same call with the idle sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_ReporterAnim : MonoBehaviour
{
    public enum Sequence
    {
        idle,
        normal,
    }

    [SerializeField] private Animator animator;

    [SerializeField] List<int> maxChance;
    [SerializeField] TG_ReporterAnimationArr[] sequenceList;
    private TG_ReporterAnimationArr currentSequence;

    private AnimationClip idleFaceAnimation;
    private AnimationClip idleArmAnimation;

    public void PlaySequenceRandomly(Sequence sequence)
    {
        var currSeqName = sequence.ToString();
        int i;
        // Searches from the end, so the last entry whose name matches the enum text ("idle" or
        // "normal") is used.
        for (i = sequenceList.Length - 1; i >= 0; i--)
        {
            if (sequenceList[i].name == currSeqName)
            {
                currentSequence = sequenceList[i];

                RandomizeFace();
                RandomizeArm();
                break;
            }
        }

        // With no matching name, the first sequence becomes current, but no animation is played.
        if (i < 0)
        {
            currentSequence = sequenceList[0];
        }
    }
    public void StopSpeaking()
    {
        PlaySequenceRandomly(Sequence.idle);
    }

    private void RandomizeFace()
    {
        // Integer Random.Range excludes its upper bound, so any index in the array can be chosen.
        animator.Play(currentSequence.faceAnimation[Random.Range(0, currentSequence.faceAnimation.Length)].name, 0);
    }

    private void RandomizeArm()
    {
        animator.Play(currentSequence.armAnimation[Random.Range(0, currentSequence.armAnimation.Length)].name, 1);
    }
}

[System.Serializable]
public class TG_ReporterAnimationArr
{
    public string name;
    public AnimationClip[] faceAnimation;
    public AnimationClip[] armAnimation;
}
