/*
 * Samples a cubic Bezier curve by distance travelled rather than by its raw parameter. The
 * constructor samples the curve at steps of precision and stores cumulative chord lengths.
 * point(t) then finds where fraction t of the total length falls, using a binary search and linear
 * interpolation. This makes equal steps in t cover roughly equal distances.
 */
using UnityEngine;

public class LTBezier
{
    public float length;

    private Vector3 a, aa, bb, cc;
    private float len;
    private float[] arcLengths;


    public LTBezier(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float precision)
    {
        this.a = a;
        // Power-form coefficients of the curve, so bezierPoint can use Horner's rule.
        aa = -a + 3 * (b - c) + d;
        bb = 3 * (a + c) - 6 * b;
        cc = 3 * (b - a);

        // E.g. precision 0.05 gives 20 segments and 21 table entries.
        len = 1.0f / precision;
        arcLengths = new float[(int)len + 1];
        arcLengths[0] = 0;

        Vector3 ov = a;
        Vector3 v;
        float clen = 0.0f;

        for (int i = 1; i <= len; i++)
        {
            v = bezierPoint(i * precision);
            clen += (ov - v).magnitude;
            arcLengths[i] = clen;
            ov = v;
        }
        length = clen;
    }

    private float map(float u)
    {
        float targetLength = u * arcLengths[(int)len];

        int low = 0;
        int high = (int)len;
        int index = 0;
        while (low < high)
        {
            index = low + (int)(((high - low) / 2) | 0);
            if (arcLengths[index] < targetLength)
            {
                low = index + 1;
            }
            else
            {
                high = index;
            }
        }
        if (arcLengths[index] > targetLength)
        {
            index--;
        }

        if (index < 0)
            index = 0;

        // E.g. index 3, with neighbours 4.8 and 5.3 and target 5, gives (3 + 0.4) / 20 = 0.17.
        return (index + ((targetLength - arcLengths[index]) / (arcLengths[index + 1] - arcLengths[index]))) / len;
    }

    private Vector3 bezierPoint(float t)
    {
        return ((aa * t + bb) * t + cc) * t + a;
    }

    public Vector3 point(float t)
    {
        return bezierPoint(map(t));
    }
        
}
