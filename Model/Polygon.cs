namespace Model
{
    /// <summary>
    /// A triangle A, B, C; D is kept where a quad was given.
    /// </summary>
    public class Polygon
    {
        public ushort A, B, C, D;
        public float normX, normY, normZ, normLength;
        public ushort neighBourPolyA, neighBourPolyB, neighBourPolyC, neighBourPolyD;
        public BoundInfo bounds = new BoundInfo();
    }
}
