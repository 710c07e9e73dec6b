using System.Collections.Generic;
using Model.Exporters;

namespace Model
{
    /// <summary>
    /// One model: its geometries, the shaders they index, lights, skeleton, bounds and fragments.
    /// </summary>
    public class ModelEntry
    {
        public string name = "";
        public List<Geometry> geometrys = new List<Geometry>();
        public List<ModelShader> shaders = new List<ModelShader>();
        public List<Light> lights = new List<Light>();
        public ModelSkeleton skeleton = new ModelSkeleton();
        public BoundInfo bounds = new BoundInfo();
        public List<FragTypeChild> fragments = new List<FragTypeChild>();

        public void addGeometry()
        {
            geometrys.Add(new Geometry());
        }

        public void addShader()
        {
            shaders.Add(new ModelShader());
        }

        public void add2DFX()
        {
            lights.Add(new Light());
        }

        /// <summary>
        /// The bounds over the vertices of all geometries.
        /// </summary>
        public void calculateBounds()
        {
            List<Vertex> verts = new List<Vertex>();
            foreach (Geometry geo in geometrys)
                verts.AddRange(geo.verts);
            bounds = BoundInfo.fromVertices(verts);
        }
    }
}
