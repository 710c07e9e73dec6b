/*
 * A light from a model's 2DFX list: position and RGBA colour bytes.
 */
namespace Model
{
    public class Light
    {
        public float posX, posY, posZ;
        public byte R, G, B, A;
    }
}
