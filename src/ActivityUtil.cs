using UnityEngine;

/// <summary>
/// A set of helper utility methods.
/// </summary>
static class ActivityUtil 
{
    /// <summary>
    /// Shared by every caller of ShuffleArray so that back-to-back shuffles draw from one sequence
    /// instead of reseeding.
    /// </summary>
    private static System.Random random = new System.Random();


    /// <summary>
    /// Shuffles in place, each position drawing from itself and everything after it. Arrays of
    /// length 0 or 1 are left untouched.
    /// </summary>
    public static void ShuffleArray<T>(T[] sequence)
    {
        for (int i = 0; i < (sequence.Length - 1); i++)
        {
            // The upper bound is exclusive, so i itself can be picked and an element may stay
            // where it is.
            int rndIndex = random.Next(i, sequence.Length);

            if (rndIndex != i)
            {
                T temp = sequence[i];
                sequence[i] = sequence[rndIndex];
                sequence[rndIndex] = temp;
            }
        }
    }


    /// <summary>
    /// Returns the complement to a specified color. The complement is determined
    /// by subtracting each channel of the color from 1. 
    /// </summary>
    public static Color ComplementColor(Color color)
    {
        // Only channels 0 to 2 (red, green, blue) are inverted. Alpha at index 3 is kept.
        for (int i = 0; i < 3; ++i)
        {
            color[i] = 1 - color[i];
        }

        return color;
    }


    /// <summary>
    /// Returns a randomly generated and bright color that complements the color space.
    /// </summary>
    public static Color RandomColor()
    {
        Color random = Color.white;
        // An offset of 1 or 2 ensures the second channel changed below never lands on the source
        // channel.
        int offset = Random.Range(1, 3);
        int source = Random.Range(0, 3);
        random[source] = Random.value;
        // This value of 1 is overwritten on the next line, so the channel ends up random. The
        // third channel stays at white's 1.
        random[(source + offset) % 3] = 1;
        random[(source + offset) % 3] = Random.value;

        return random;
    }


    /// <summary>
    /// A SpriteRenderer color wins when both components exist, because it is read last. With
    /// neither, the result is white.
    /// </summary>
    public static Color GetColorFromGameObject(GameObject gObject)
    {
        Color objectColor = Color.white;
        TextMesh textMesh = gObject.GetComponent<TextMesh>();
        SpriteRenderer sr = gObject.GetComponent<SpriteRenderer>();
        if (textMesh != null)
        {
            objectColor = textMesh.color;
        }

        if (sr != null)
        {
            objectColor = sr.color;
        }

        return objectColor;
    }
}
