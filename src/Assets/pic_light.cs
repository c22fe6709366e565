/*
 * Pulses a sprite's alpha after an initial delay, going down to min_light and back up to max_light
 * by range per frame, with no end.
 */
using UnityEngine;
using System.Collections;

public class pic_light : MonoBehaviour
{
    public SpriteRenderer pic;

    public float max_light = 1f, min_light, range = 0.01f, delay;

    bool add = false;

    void Start()
    {
        StartCoroutine(lighting());
    }

    IEnumerator lighting()
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            // A fade-out flips to fade-in once alpha reaches min_light or below, and a fade-in
            // flips back once alpha reaches max_light or above.
            if (add == false)
            { if (pic.color.a > min_light)
                    add = false;
                else
                    add = true;
            }

            if (add == true)
            {
                if (pic.color.a < max_light)
                    add = true;
                else
                    add = false;
            }


            change_alpha(add);

            yield return null;
        }
    }

    void change_alpha(bool isadd)
    {
        // Writes the RGB as pure white each step, which wipes out any tint set elsewhere.
        if (isadd)

            pic.color = new Color(1f, 1f, 1f, pic.color.a + range);
        else
            pic.color = new Color(1f, 1f, 1f, pic.color.a - range);
    }
}
