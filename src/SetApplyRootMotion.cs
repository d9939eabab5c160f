/*
 * Lets other components switch root motion on this object's Animator.
 */
using UnityEngine;

public class SetApplyRootMotion : MonoBehaviour
{
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void SetFalse()
    {
        anim.applyRootMotion = false;
    }
    public void SetTrue()
    {
        anim.applyRootMotion = true;
    }
}
