/*
 * One entry for GTA_IPL's IPL_CULL list, appended there by GTA_IPL.Add(GTA_IPL_CULL).
 */
using System;
using Model;

namespace Shadow_GTALib.IPL
{
    public class GTA_IPL_CULL
    {
        public Vector3D Center;
        public Vector3D LowerLeft;
        public Vector3D UpperRight;
        public int Flags;

        public int Unknown;        
    }
}
