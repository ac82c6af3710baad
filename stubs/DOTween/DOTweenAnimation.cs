// Stand-in for DOTween's animation component: it keeps its animation type; nothing is tweened.
namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { Text = 8 }

    public abstract class ABSAnimationComponent : UnityEngine.MonoBehaviour { }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : Core.ABSAnimationComponent
    {
        public Core.DOTweenAnimationType animationType;
    }
}
