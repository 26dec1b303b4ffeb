/*
 * Flips this object half a turn about y on each climb, whether Climb is called by code or by
 * pcTriggerKey. It reports the new angles through ClimbEvent and restarts the sound object.
 */
using System;
using UnityEngine;

public class ClimbOver : MonoBehaviour
{
    [SerializeField] private KeyCode pcTriggerKey = KeyCode.Space;

    [SerializeField] private GameObject playSoundGo = null;

    public event Action<Vector3> ClimbEvent;


    public void Climb()
    {
        this.transform.localEulerAngles += Vector3.up * 180f;
        ClimbEvent?.Invoke(this.transform.localEulerAngles);

        if (this.playSoundGo != null)
        {
            if (this.playSoundGo.activeSelf)
            {
                // Turning it off first means an already active sound object is enabled afresh.
                this.playSoundGo.SetActive(false);
            }

            this.playSoundGo.SetActive(true);
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(this.pcTriggerKey))
        {
            Climb();
        }
    }
}
