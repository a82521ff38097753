using UnityEngine;

/// <summary>
/// Keeps the paramedic's hands on the box through the Animator's IK. navMesh clears ikActive while
/// the paramedic treats a patient, and the animation then moves the hands.
/// </summary>
public class ikController1 : MonoBehaviour {

    public bool ikActive = true;
    public Transform handObj;

    Animator animator;

    void Start ()
    {
        animator = GetComponent<Animator>();
    }

    void OnAnimatorIK(int layerIndex)
    {
        float weight = ikActive ? 1 : 0;
        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
        if (ikActive)
        {
            animator.SetIKPosition(AvatarIKGoal.LeftHand, handObj.position);
            animator.SetIKPosition(AvatarIKGoal.RightHand, handObj.position);
        }
    }
}
