/*
 * Exposes the four corner colours of a GUIEd_Object, reading and writing them straight through to
 * it, plus a combined alpha.
 */
using UnityEngine;
public class GUIVertexColours
{
    private GUIEd_Object _o;

    public GUIVertexColours(GUIEd_Object o)
    {
        _o = o;
    }

    public Color topLeft
    {
        get { return _o.topLeft; }
        set { _o.topLeft = value; }
    }

    public Color topRight
    {
        get { return _o.topRight; }
        set { _o.topRight = value; }
    }

    public Color bottomLeft
    {
        get { return _o.bottomLeft; }
        set { _o.bottomLeft = value; }
    }

    public Color bottomRight
    {
        get { return _o.bottomRight; }
        set { _o.bottomRight = value; }
    }

    public float alpha
    {
        // Reports the highest corner alpha: corners at 0.2, 0.8, 0.5 and 0.5 read as 0.8.
        get { return Mathf.Max(new float[] { topLeft.a, topRight.a, bottomLeft.a, bottomRight.a }); }
        set
        {
            // Color is a struct, so each corner is copied, its alpha changed and written back,
            // keeping its RGB.
            Color seta = _o.topLeft;
            seta.a = value;
            _o.topLeft = seta;

            seta = _o.topRight;
            seta.a = value;
            _o.topRight = seta;

            seta = _o.bottomLeft;
            seta.a = value;
            _o.bottomLeft = seta;

            seta = _o.bottomRight;
            seta.a = value;
            _o.bottomRight = seta;

        }
    }
}
