/*
 * One placed instance, appended by GTA_IPL.Add(GTA_IPL_INST), with model ID, name and hash,
 * interior, position, scale and rotation.
 */
using Model;

namespace Shadow_GTALib.IPL
{
    public class GTA_IPL_INST
    {
        public int ModelID;
        public string ModelName;
        public uint ModelHash;
        public int Interior;
        public Vector3D Position;
        public Vector3D Scale;
        public Vector4D Rotation;
        /// <summary>
        /// Starts at -1, while the other numeric fields default to zero.
        /// </summary>
        public int LOD=-1;
    }
}
