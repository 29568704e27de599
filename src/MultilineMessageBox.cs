/*
 * Shows the most recent messages as one multi-line Text that fades out and hides itself after a
 * quiet period. ShowMessage activates the object, appends the message and restarts the timer.
 * Update fades alpha over the last fadeTime seconds of hideDelay and then calls Clear, which
 * empties the queue and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MultilineMessageBox : MonoBehaviour
{
    public float hideDelay = 3f;
    public float fadeTime = 0.5f;
    public int maxMessageCount = 5;
    public AudioClip messageSound;
    
    float showTime;
    Queue<string> messages;
    Text messageBox;
    Color originalColor;

    void OnEnable()
    {
        messageBox = GetComponent<Text>();
        originalColor = messageBox.color;
        messages = new Queue<string>();
        // -1 marks "never shown"; once Time.time exceeds hideDelay - 1, Update clears the box and
        // deactivates it.
        showTime = -1f;
    }

    void AddMessage(string text)
    {
        // add the message to the list
        messages.Enqueue(text);

        // Only the newest maxMessageCount lines are kept: with 5, a sixth message drops the
        // oldest.
        if (messages.Count > maxMessageCount)
        {
            messages.Dequeue();
        }

        // put the text together
        string fulltext = "";
        string[] msgArr = messages.ToArray();
        foreach (string msg in msgArr)
        {
            fulltext += (fulltext.Length > 0) ? "\n" + msg : msg;
        }

        messageBox.text = fulltext;
    }

    void ResetHideDelay()
    {
        showTime = Time.time;

        // reset color
        messageBox.color = originalColor;
    }

    void Update()
    {
        if (Time.time - showTime > hideDelay)
        {
            Clear();
        }
        else if (Time.time - showTime > (hideDelay - fadeTime))
        {
            Color tempColor = originalColor;
            // Alpha falls linearly from 1 to 0. With hideDelay 3 and fadeTime 0.5, fading starts
            // 2.5 s after the last message, and at 2.75 s alpha = 1 - (2.75 - 3 + 0.5) / 0.5 =
            // 0.5.
            tempColor.a = 1f - ((Time.time - showTime - hideDelay + fadeTime) / fadeTime);
            messageBox.color = tempColor;
        }
    }

    public void ShowMessage(string text)
    {
        gameObject.SetActive(true);

        AddMessage(text);

        ResetHideDelay();
    }

    public void Clear()
    {
        messageBox.text = string.Empty;
        messages.Clear();
        messageBox.color = originalColor;
        
        gameObject.SetActive(false);
    }
}
