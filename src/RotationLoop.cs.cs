/*
 * Spins its object about the z axis by 0.5 degrees every frame, so the speed follows the frame
 * rate.
 */
using UnityEngine;

public class RotationLoop : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            Vector3 vector = transform.eulerAngles + new Vector3(0f, 0f, 0.5f);
            transform.rotation = Quaternion.Euler(vector);
        }

    }

}
