/*
 * Plays a fly-to-cash animation and shows a banner ad while the object is active. OnEnable waits
 * 0.1 s before calling play. play scatters each child to a random local offset and then moves it
 * to the cash icon's world position, taking 2 s in all. des destroys the object at 2.1 s, and
 * OnDisable hides the banner.
 */
using UnityEngine;
using DG.Tweening;

public class cashPopFuc : MonoBehaviour
{
    private void OnEnable()
    {
        Invoke("play", 0.1f);
        TopOn.instance.banSce.showBannerAd();
        TopOn.instance.banSce.reshowBannerAd();
    }

    private void play()
    {
        Vector3 targetPos = transform.parent.Find("tx").Find("cashBtn").Find("cash").position;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform obj = transform.GetChild(i);
            // Random.Range with ints excludes the upper bound, so each offset lies in -200..199.
            int offsetX = Random.Range(-200, 200);
            int offsetY = Random.Range(-200, 200);

            Sequence seq = DOTween.Sequence();
            seq.Append(obj.DOLocalMove(new Vector3(offsetX, offsetY, 0), 1f)).SetEase(Ease.InOutFlash);
            seq.Append(obj.DOMove(targetPos, 1f)).SetEase(Ease.InOutFlash);
        }
        // 2.1 s covers both 1 s tweens plus a small margin before the object is destroyed.
        Invoke("des", 2.1f);
    }

    private void OnDisable()
    {
        TopOn.instance.banSce.hideBannerAd();
    }

    private void des()
    {
        Destroy(gameObject);
    }
}
