/*
 * Shows a list of texts one at a time, each growing from minScale to maxScale, and fires onFinish
 * after the last one. SlamText restarts the sequence with new texts. Update advances it and stops
 * once textId passes the end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TextSlammer : MonoBehaviour {

    public string[] texts;
    int textId = 0;
    public float slamTime = 0.5f;
    public Text targetText;
    float slamT = 0.0f;


    public float maxScale;
    public float minScale;

    public UnityEvent onFinish;

    void Start () {
        targetText.text = texts[0];
	}

    /**
     * Completely replace all words in this with those
     */
    public void SlamText(string[] texts)
    {
        targetText.enabled = true;

        this.texts = texts;
        textId = 0;
        // Both this and Start read texts[0], so texts needs at least one entry.
        targetText.text = texts[0];
        targetText.transform.localScale = new Vector3(minScale, minScale, 1);
        slamT = 0;
    }

	void Update () {
        if(textId < texts.Length)
        {
            slamT += Time.deltaTime/slamTime;
            // slamT counts in units of slamTime; the scale finishes growing at 1 and is then held.
            float scale = minScale + (maxScale - minScale) * Mathf.Min(slamT, 1);
            Vector3 s = new Vector3(scale, scale, 1);
            targetText.transform.localScale = s;

            // A text that is not the last stays until 2.5 slamTimes, the last one until 1.2; with
            // slamTime 0.5 that is 1.25 s and 0.6 s.
            if(slamT >= ((textId < texts.Length-1)? 2.5f : 1.2f))
            {
                slamT = 0;
                textId ++;
                if(textId >= texts.Length)
                {
                    OnFinish();
                } else {
                    targetText.text = texts[textId];
                    targetText.transform.localScale = new Vector3(minScale, minScale, 1);
                }
            }
        }
	}

    void OnFinish()
    {
        onFinish.Invoke();
    }
}
