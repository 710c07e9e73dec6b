/*
 * A skeleton as an ordered list of bones, each with a name (null until set), position and per-axis
 * rotation.
 */
using System.Collections.Generic;

namespace Model
{
    public class ModelSkeleton
    {
        public List<ModelBone> bones = new List<ModelBone>();
    }

    public class ModelBone
    {
        public string name = null;
        public float posX, posY, posZ;
        public float rotX, rotY, rotZ;
    }
}
