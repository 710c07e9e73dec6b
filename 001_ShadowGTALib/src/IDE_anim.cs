/*
 * Internal class holding a private model name and a Position vector that starts at zero.
 */
using Model;

namespace Shadow_GTALib
{
    class IDE_anim
    {
        private string ModelName = "";
        private Vector3D Position = new Vector3D(0,0,0);
    }
}
