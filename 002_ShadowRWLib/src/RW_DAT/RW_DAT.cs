/*
 * Declares an internal class RW_DAT with no fields or methods.
 */
using Model;
using Shadow_GTALib;

namespace Shadow_RWLib.RW_DAT
{
    class RW_DAT
    {        

    }
}
