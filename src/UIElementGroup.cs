/*
 * Runs staged show and hide sequences for UI children. On enable every entry element is
 * deactivated, then, if playEntryAnimationOnEnable is set, each entry step's elements are
 * activated after that step's own delay, all steps timed from the same moment. The exit animation
 * starts each exit group after a delay that grows with its distance from a chosen group, plays the
 * Exit state on each element that has an Animator and deactivates the element once that state
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIElementGroup : MonoBehaviour
{

    [System.Serializable]
    public class AnimationGroup
    {
        public List<GameObject> elements;
    }

    [System.Serializable]
    public class AnimationStep : AnimationGroup
    {
        public float delay;
    }



    [SerializeField]
    private bool playEntryAnimationOnEnable = true;
    [SerializeField]
    private List<AnimationStep> entryAnimationSteps;
    [SerializeField]
    private List<AnimationGroup> exitAnimationGroups;

    void OnEnable()
    {
        foreach (AnimationStep step in entryAnimationSteps)
        {
            foreach (GameObject go in step.elements)
            {
                go.SetActive(false);
            }
        }

        if (playEntryAnimationOnEnable)
        {
            PlayEntryAnimation();
        }
    }

    public void PlayEntryAnimation()
    {
        foreach (AnimationStep step in entryAnimationSteps)
        {
            StartCoroutine(HandleEntryAnimationStep(step));
        }
    }

    private IEnumerator HandleEntryAnimationStep(AnimationStep step)
    {
        yield return new WaitForSeconds(step.delay);
        foreach (GameObject go in step.elements)
        {
            go.SetActive(true);
        }
    }

    public void PlayExitAnimation(int fromGroupIndex = 1)
    {
        for (int i = 0; i < exitAnimationGroups.Count; i++)
        {
            // Example: with three groups and fromGroupIndex 1, group 1 starts at once while groups
            // 0 and 2 start after 0.2 seconds.
            float delay = 0.2f * Mathf.Abs(i - fromGroupIndex);
            StartCoroutine(HandleExitAnimationGroup(exitAnimationGroups[i], delay));
        }
    }

    private IEnumerator HandleExitAnimationGroup(AnimationGroup group, float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (GameObject go in group.elements)
        {
            var anim = go.GetComponent<Animator>();
            // Elements without an Animator are neither animated nor deactivated.
            if (anim != null)
            {
                anim.Play("Exit");
                StartCoroutine(DisableObjectAfterExitAnimation(anim));
            }
        }
    }

    private IEnumerator DisableObjectAfterExitAnimation(Animator anim)
    {
        yield return null; // make sure to wait a frame before checking whether animation is finished

        // Also ends early if the Animator has already left the Exit state.
        while (anim.GetCurrentAnimatorStateInfo(0).IsName("Exit") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }

        anim.gameObject.SetActive(false);
    }

}
