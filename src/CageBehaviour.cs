/*
 * Plays a cage-closing animation only when Init is told the level was just unlocked. The two cage
 * halves are pushed 15 units apart, then bounce back to their authored local positions over one
 * second with a sound. Otherwise Init leaves the cage untouched. Every tween uses one id, which
 * OnDestroy kills.
 */
using UnityEngine;
using DG.Tweening;
using velrabex;

public class CageBehaviour : MonoBehaviour
{

    [SerializeField]
    private Transform cageUp;
    [SerializeField]
    private Transform cageBottom;

    private Vector3 _posCageUp;
    private Vector3 _posCageBottom;

    private object ANIMATION = UniqueAnimationId.Get();

    public void Init(bool isUnlockedNow) {

        if (!isUnlockedNow) {
            return;
        }

        Debug.Log("CageBehaviour isUnlockedNow true");

        _posCageUp = cageUp.localPosition;
        _posCageBottom = cageBottom.localPosition;

        // The authored positions are saved first so the bounce tweens know where to return; for
        // example, a top half at y 2 starts at 17 and falls back to 2.
        cageUp.localPosition = new Vector3(cageUp.localPosition.x, cageUp.localPosition.y + 15, cageUp.localPosition.z);
        cageBottom.localPosition = new Vector3(cageBottom.localPosition.x, cageBottom.localPosition.y - 15, cageBottom.localPosition.z);

        // The zero interval puts the sound and tweens in a callback that runs when DOTween plays
        // the sequence, not directly inside Init.
        DOTween.Sequence()
            .SetId(ANIMATION)
            .AppendInterval(0)
            .AppendCallback(() => {
                SoundManager.Play(FX.Cage);
                cageUp.DOLocalMoveY(_posCageUp.y, 1).SetId(ANIMATION).SetEase(Ease.OutBounce);
                cageBottom.DOLocalMoveY(_posCageBottom.y, 1).SetId(ANIMATION).SetEase(Ease.OutBounce);
            });
    }

    void OnDestroy() {
        DOTween.Kill(ANIMATION);
    }
}
