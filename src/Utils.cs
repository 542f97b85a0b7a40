/*
 * Static helpers: integer lerp, formatting seconds as m:ss or h:mm:ss, easing curves over 0..1, a
 * shuffled range of integers, array printing, grayscale texture copies and difficulty names.
 */
using System;
using UnityEngine;

public class Utils
{
    public static int lerp(int from, int to, float delta)
    {
        // The product is truncated toward zero; for example, lerp(80, 110, 0.5f) = 95, and
        // lerp(80, 110, 0.99f) = 109, not 110.
        return from + (int)((to - from) * delta);
    }

    public static string renderTimeSpan(int seconds)
    {
        // For example, 3725 seconds gives 1:02:05, while 65 seconds gives 1:05 with the minutes
        // unpadded.
        TimeSpan span = new TimeSpan(0, 0, seconds);

        string secondsText = span.Seconds.ToString("00");

        if (span.Hours > 0)
        {
            return span.Hours + ":"+ span.Minutes.ToString("00") + ":" + secondsText;
        }

        return span.Minutes + ":" + secondsText;
    }
    #region Interpolators

    /// <summary>
    /// Y = X^2
    /// </summary>
    public static float interpolateAccelerate(float input)
    {
        return input * input;
    }

    /// <summary>
    /// Y = 1 - (1-X)^2
    /// </summary>
    public static float interpolateDecelerate(float input)
    {
        return 1.0f - (1.0f - input) * (1.0f - input);
    }

    public static float interpolateAccelerateDecelerate(float input)
    {
        // Cosine ease: input 0 gives cos(PI)/2 + 0.5 = 0, input 0.5 gives 0.5, and input 1 gives
        // cos(2PI)/2 + 0.5 = 1.
        return Mathf.Cos((input + 1.0f) * Mathf.PI) / 2.0f + 0.5f;
    }

    public static float interpolateBounce(float input)
    {
        // Input is scaled by 1.1226 and mapped onto four parabolic arcs of 8t². For example, input
        // 1 becomes 1.1226, falls in the last arc and gives 8·(0.0791)² + 0.95 ≈ 1.0.
        input *= 1.1226f;

        if (input < 0.3535f) return bounce(input);
        else if (input < 0.7408f) return bounce(input - 0.54719f) + 0.7f;
        else if (input < 0.9644) return bounce(input - 0.8526f) + 0.9f;
        else return bounce(input - 1.0435f) + 0.95f;
    }

    static float bounce(float t)
    {
        return t * t * 8.0f;
    }
    #endregion

    #region Random
    public static int[] randomValues(int minValue, int maxValue)
    {
        // Returns every integer from minValue inclusive to maxValue exclusive in random order; for
        // example, (3, 6) gives a permutation of 3, 4 and 5.
        int elementsCount = maxValue - minValue;
        int[] data = new int[elementsCount];
        for (int i = 0; i < elementsCount; i++)
        {
            data[i] = i + minValue;
        }

        System.Random rand = new System.Random();

        // Fisher–Yates shuffle: each pass swaps the last unshuffled slot with a random index among
        // the first i slots, so every order is equally likely.
        for (int i = data.Length; i > 1; i--)
        {
            int k = rand.Next(i);
            int tmp = data[k];
            data[k] = data[i - 1];
            data[i - 1] = tmp;
        }

        return data;
    }

    #endregion

    public static string toString<T>(T[] array)
    {
        string result = "[";
        for (int i = 0; i < array.Length; i++)
        {
            if (i > 0)
            {
                result += ",";
            }
            result += array[i].ToString();

        }

        return result + "]";
    }

    public static Texture2D cloneAsGrayscale(Texture2D tex)
    {
        Texture2D col = UnityEngine.Object.Instantiate(tex) as Texture2D;
        Color[] cols = tex.GetPixels();
        
        for (int i = 0; i < cols.Length; i++)
        {
            // Color.grayscale collapses RGB into a single gray value, and alpha is forced to 1.
            float grayvalue = cols[i].grayscale;
            cols[i] = new Color(grayvalue, grayvalue, grayvalue, 1.0f);
        }
        
        col.SetPixels(cols);
        col.Apply();
        
        return col;
    }

    public static Texture2D cloneAsGrayscale(Texture2D tex, Texture2D mask)
    {       
        // Both textures are read as flat pixel arrays and indexed together, so their sizes must
        // match.
        if (tex.width != mask.width || tex.height != mask.height)
        {
            throw new Exception("tex.width != mask.width || tex.height != mask.height");
        }

        Texture2D col = UnityEngine.Object.Instantiate(tex) as Texture2D;

        // Each pixel keeps 60% of its own color and adds 40% of the mask color before graying; for
        // example, a black pixel under a white mask gives 0.4 gray.
        float strength = 0.4f;
        float multiplier = 1.0f - strength;

        Color[] cols = tex.GetPixels();
        Color[] mask_cols = mask.GetPixels();
        
        for (int i = 0; i < cols.Length; i++)
        {
            Color maskColor = mask_cols[i];
            maskColor.r *= strength;
            maskColor.g *= strength;
            maskColor.b *= strength;
            Color pixel = cols[i];
            pixel.r *= multiplier;
            pixel.g *= multiplier;
            pixel.b *= multiplier;
            float grayvalue = (maskColor + pixel).grayscale;
            cols[i] = new Color(grayvalue, grayvalue, grayvalue, 1.0f);
        }
        
        col.SetPixels(cols);
        col.Apply();
        
        return col;
    }

    public static string difficultyAsString(Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Difficulty.Easy:
                return "easy";
            case Difficulty.Medium:
                return "medium";
            case Difficulty.Hard:
                return "hard";
        }

        // Reached only for values other than the three named ones, such as an integer cast to
        // Difficulty.
        throw new Exception("Unknown difficulty: " + difficulty);
    }
}
