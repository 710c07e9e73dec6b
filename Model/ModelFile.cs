using System.Collections.Generic;
using ResourceLib.Common.ResourceTypes;

namespace Model
{
    /// <summary>
    /// Everything one file holds: its models and, for bound dictionaries, their renderable models.
    /// </summary>
    public class ModelFile
    {
        public List<ModelEntry> models = new List<ModelEntry>();
        public List<RenderableModel> renderableModels = new List<RenderableModel>();

        public void addModel()
        {
            models.Add(new ModelEntry());
        }
    }
}
