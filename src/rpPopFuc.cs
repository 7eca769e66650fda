/*
 * Scatters its child objects, flies them to the "rp" marker under tx/txBtn, and then destroys
 * itself.
 */
using UnityEngine;
using DG.Tweening;

public class rpPopFuc : MonoBehaviour
{
    void OnEnable()
    {
        Invoke("play", 0.1f);
    }
    void play()
    {
        Vector3 pos = transform.parent.Find("tx").Find("txBtn").Find("rp").position;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child moves to a random local offset between -200 and 199 in one second, then
            // moves to the marker's world position in one second. SetEase is called on the
            // sequence that Append returns, so the ease applies to the whole sequence.
            int x = Random.Range(-200, 200);
            int y = Random.Range(-200, 200);
            Transform child = transform.GetChild(i);
            Sequence mySeq = DOTween.Sequence();
            mySeq.Append(child.DOLocalMove(new Vector3(x, y, 0), 1)).SetEase(Ease.InOutFlash);
            mySeq.Append(child.DOMove(pos, 1)).SetEase(Ease.InOutFlash);
        }
        // The 2.1-second delay gives the two one-second moves time to finish before the object is
        // destroyed.
        Invoke("des", 2.1f);
    }
    void des()
    {
        Destroy(gameObject);
    }
}
