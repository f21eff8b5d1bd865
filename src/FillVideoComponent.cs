/*
 * Sets the Animator's speedFill from the shared static _speedFill on every enable, and sets
 * doneAppear once finishAppear is assigned true or FinishAppear runs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FillVideoComponent : MonoBehaviour
{
    public static float _speedFill = 1f;

    private Animator animator;

    public bool finishAppear
    {
        get { return false; }
        set
        {
            if (value)
            {
                FinishAppear();
            }
        }
    }

    void OnEnable()
    {
        animator = GetComponent<Animator>();
        animator.SetFloat("speedFill", _speedFill);

    }
    public void FinishAppear()
    {
        animator.SetBool("doneAppear", true);
    }
}
