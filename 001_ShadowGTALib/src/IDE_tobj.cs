/*
 * Internal class whose private fields match those of GTA_IDE_OBJS except for the model ID, and add
 * a NightFlag; it exposes no members.
 */
using System;
using Model;

namespace Shadow_GTALib
{
    class IDE_tobj
    {
        private string ModelName = "";
        private string TexLibName = "";
        private int Flags;
        private int DrawDistance = 300;
        /// <summary>
        /// Has no initializer, so it starts false.
        /// </summary>
        private bool NightFlag;

        private Vector3D Min = new Vector3D(0,0,0);
        private Vector3D Max = new Vector3D(0, 0, 0);
        private Vector4D Sphere = new Vector4D(0,0,0,0);

        private string LodName = "null";


    }
}
