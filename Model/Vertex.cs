/*
 * One vertex: position, normal, four-part tangent, texture coordinates and colour bytes.
 */
namespace Model
{
    public class Vertex
    {
        public float posX, posY, posZ;
        public float normX, normY, normZ;
        public float tangX, tangY, tangZ, tangW;
        public float u, v;
        public byte r, g, b, a;
    }
}
