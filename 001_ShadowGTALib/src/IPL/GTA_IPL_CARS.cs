/*
 * One IPL_CARS entry: a model hash plus Position and Unknown vectors, both starting at zero.
 */
using Model;

namespace Shadow_GTALib.IPL
{
    public class GTA_IPL_CARS
    {        
        public uint ModelHash;
        public Vector3D Position = new Vector3D(0, 0, 0);
        public Vector3D Unknown = new Vector3D(0, 0, 0);
    }
}
