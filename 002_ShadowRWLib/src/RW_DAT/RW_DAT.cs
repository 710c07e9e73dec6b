using Model;
using Shadow_GTALib;
using Shadow_GTALib.AGR;

namespace Shadow_RWLib.RW_DAT
{
    class RW_DAT
    {        

    }
}
