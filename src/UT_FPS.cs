/*
 * Counts Update calls until summed delta time reaches one second, then stores that count as text;
 * ToString returns an empty string before then.
 */
using UnityEngine;

public class UT_FPS
{
    float        t;
    int        c;
    string        s = string.Empty;

	public UT_FPS() {
	}

    public void Update(float deltaTime)
    {
        c ++;
        if((t += deltaTime) >= 1)
        {
            s = c + "fps";
            // Any time beyond one second is discarded, not carried over.
            t = 0;
            c = 0;
        }
    }

    public override string ToString()
    {
        return s;
    }
}
