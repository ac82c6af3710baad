/*
 * Switches the assigned DOTween animation to the Text type the first time ObjectTutor is seen
 * active, and never again after that.
 */
using UnityEngine;
using DG.Tweening;

public class AddCopyComponent : MonoBehaviour
{
    public DOTweenAnimation dOTweenAnimation;

    public GameObject ObjectTutor;

    public GameObject ObjectText;

    private int one;

    void Start()
    {
    }

    void Update()
    {
        if(ObjectTutor.activeSelf && one == 0)
        {
            dOTweenAnimation.animationType = DG.Tweening.Core.DOTweenAnimationType.Text;
            one = 1;
        }
    }
}
