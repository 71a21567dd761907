/*
 * Shows a floating text label. Float sets the text and an optional color, then starts a coroutine.
 * The coroutine shows the text, drifts it upward, holds it, fades it out and destroys the object.
 * Start hides the text unless a float has already begun.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;
using TMPro;

public class FloatyScript : GameBehavior
{
    private TextMeshPro textfield;
    /// <summary>
    /// Finds the child TextMeshPro on first use and caches it, so Float works even when it is
    /// called before Start.
    /// </summary>
    private TextMeshPro Textfield
    {
        get
        {
            if (!textfield)
            {
                textfield = GetComponentInChildren<TextMeshPro>();
            }

            return textfield;
        }
    }

    bool isFloating;

    // Use this for initialization
    void Start()
    {
        // Float may run right after instantiation, before Start, and isFloating stops Start from
        // hiding text that is already showing.
        if (!isFloating) TextAlpha = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Float(string value, Color? color = null)
    {
        if (color.HasValue) Textfield.color = color.Value;
        this.Text = value;
        StartCoroutine(_Float() );
    }

    IEnumerator _Float()
    {
        isFloating = true;
        this.TextAlpha = 1;
        float t = 0;
        // Rises at 0.3 units per second for about 0.35 seconds, roughly 0.1 units in total,
        // whatever the frame rate.
        while (t < 0.35f) {
            float dy = Time.deltaTime * 0.3f;
            this.transform.position += new Vector3(0, dy, 0);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        float alpha = 1;
        // Alpha drops by 2 per second, so the fade takes about half a second and stops once alpha
        // is no longer above zero.
        while (Textfield.color.a > 0) {
            alpha -= Time.deltaTime * 2f;
            this.TextAlpha = alpha;
            t += Time.deltaTime;
            yield return null;
        }

        Destroy(this.gameObject);
    }

    public float TextAlpha
    {
        set
        {
            Textfield.color = new Color(Textfield.color.r, Textfield.color.g, Textfield.color.b, value);
        }
    }

    public string Text
    {
        get
        {
            return Textfield.text;
        }
        set
        {
            Textfield.text = value;
        }
    }
}
