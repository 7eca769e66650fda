/*
 * Adds three to the shared vitality count and closes the panel, or just closes it.
 */
using UnityEngine;

public class powerAddUI : MonoBehaviour
{
    public void addBtnCB()
    {
        PowerMgr.Main.mainVitality += 3;
        gameObject.SetActive(false);
    }

    public void closeBtnCB()
    {
        gameObject.SetActive(false);
    }
}
