using System.IO;
using IV_Model.Interfaces;
using Model;

namespace IV_Model.Sections
{
    /// <summary>
    /// Box bound (type 3): the box that the common header's min and max span.
    /// </summary>
    public class phBox : phBound
    {
        public Vector4D max;
        public Vector4D min;

        public phBox(BinaryReader br)
        {
            Read(br);
        }

        public void Read(BinaryReader br)
        {
            // phBounds reads max and min 0x70 bytes before the point where it hands over.
            br.BaseStream.Seek(-0x70, SeekOrigin.Current);
            max = new Vector4D(br);
            min = new Vector4D(br);
            br.BaseStream.Seek(0x50, SeekOrigin.Current);
        }

        public void Parse(ModelFile mdl, BinaryReader br)
        {
            ModelEntry model = mdl.models[mdl.models.Count - 1];
            model.addGeometry();
            model.addShader();
            Model.Geometry geometry = model.geometrys[model.geometrys.Count - 1];
            geometry.shaderIndex = model.shaders.Count - 1;
            model.shaders[geometry.shaderIndex].IsCollision = true;

            // Corner i takes max on x, y and z where bits 0, 1 and 2 of i are set.
            for (int i = 0; i < 8; i++)
            {
                geometry.addVertex();
                geometry.verts[i].posX = (i & 1) != 0 ? max.x : min.x;
                geometry.verts[i].posY = (i & 2) != 0 ? max.y : min.y;
                geometry.verts[i].posZ = (i & 4) != 0 ? max.z : min.z;
            }

            // Two triangles a face, wound outwards: -x, +x, -y, +y, -z, +z.
            ushort[] faces = { 0, 4, 6, 2, 1, 3, 7, 5, 0, 1, 5, 4, 2, 6, 7, 3, 0, 2, 3, 1, 4, 5, 7, 6 };
            for (int i = 0; i < faces.Length; i += 4)
            {
                geometry.addPolygon(faces[i], faces[i + 1], faces[i + 2]);
                geometry.addPolygon(faces[i + 2], faces[i + 3], faces[i]);
            }
        }
    }
}
