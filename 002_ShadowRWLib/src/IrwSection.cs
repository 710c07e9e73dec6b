/*
 * Contract for section readers; DFF.read calls read right after consuming each 12-byte section
 * header.
 */
using System.IO;

using Model;

namespace Shadow_RWLib
{
    public interface IrwSection
    {
        void read(BinaryReader br, ModelFile mdl, uint secVersion, uint secSize);
    }
}
