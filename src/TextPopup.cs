/*
 * Shows a text message over a background and hides both once LingerTime seconds have passed,
 * counted in fixed-update steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPopup : MonoBehaviour
{
    public IEnumerator CloserCoroutine;
    public Image BackGround;
    public Text textComponent;
    float CloseAfter;
    float Timer = 0;

    public void Popup(string text, float LingerTime = 1f)
    {
        BackGround.enabled = textComponent.enabled = true;
        textComponent.text = text;
        Timer = 0;
        CloseAfter = LingerTime;
    }
    public void Close()
    {
        // Zeroing both stops the countdown, because FixedUpdate only counts while Timer <
        // CloseAfter. For the same reason, a LingerTime of 0 keeps the popup open until Close is
        // called.
        CloseAfter = Timer = 0;
        BackGround.enabled = textComponent.enabled = false;
    }

    public void FixedUpdate()
    {
        if (Timer < CloseAfter)
        {
            Timer += Time.fixedDeltaTime;
            if (Timer >= CloseAfter)
                Close();
        }
    }
}
