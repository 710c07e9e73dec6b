/*
 * Declares the public class RW_IMG, which has no members.
 */
namespace Shadow_RWLib
{
    public class RW_IMG
    {

    }
}
