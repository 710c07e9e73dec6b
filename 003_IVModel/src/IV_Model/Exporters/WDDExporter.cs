/*
 * Declares an exporter class with no members.
 */
namespace IV_Model.Exporters
{
    public class WDDExporter
    {

    }
}
