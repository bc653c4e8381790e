using System;

namespace WSBKernel
{
    /// <summary>
    /// A rectangle on the card image, in pixels. The edges are public fields because the engine
    /// calls fill them by reference.
    /// </summary>
    [Serializable]
    public class WSRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public override string ToString()
        {
            return "(" + left + "," + top + "," + right + "," + bottom + ")";
        }
    }

    /// <summary>
    /// One recognized character candidate and its rectangle.
    /// </summary>
    public class WSChar
    {
        public WSRect m_rect;
        public string m_strCand;
    }

    /// <summary>
    /// A category reduced to its ID and name.
    /// </summary>
    public class CategorlySimple
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
