/*
 * Empty public class; GTA_IPL keeps instances of it in its IPL_ZONE list.
 */
namespace Shadow_GTALib.IPL
{
    public class GTA_IPL_ZONE
    {
       
    }
}
