/*
 * Plain record for one object definition: model ID and name, texture library name, flags, a draw
 * distance defaulting to 300, Min, Max and Sphere vectors, and a LOD name.
 */
using System;
using Model;

namespace Shadow_GTALib
{
    public class GTA_IDE_OBJS
    {
        public int ModelID;
        public string ModelName = "";
        public string TexLibName = "";
        public int Flags;
        public int DrawDistance = 300;
        public Vector3D Min = new Vector3D(0, 0, 0);
        public Vector3D Max = new Vector3D(0, 0, 0);
        public Vector4D Sphere = new Vector4D(0, 0, 0, 0);
        /// <summary>
        /// Starts as the four-character string "null", not a null reference.
        /// </summary>
        public string LodName = "null";
    }
}
