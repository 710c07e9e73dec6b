/*
 * Empty public class; GTA_IPL keeps instances of it in its IPL_LODCULL list.
 */
namespace Shadow_GTALib.IPL
{
    public class GTA_IPL_LODCULL
    {
     
    }
}
