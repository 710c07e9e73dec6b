// Does the host's part: the modelling program's import/export scripts call ModelUtil like this.
using System;
using Model;
using ShadowUtils;

// slm: converts the given model file through ModelUtil; the printed name is the argument minus its
// last four characters plus ".slm", so "car.wdr" is reported as "car.slm".
if (args.Length == 2 && args[0] == "slm")
{
    ModelUtil.loadAndWriteSLM(args[1]);
    Console.WriteLine("wrote " + args[1].Substring(0, args[1].Length - 4) + ".slm");
}
else if (args.Length == 3 && args[0] == "model")
{
    // model: uint.Parse turns the third argument into the type handed to ModelUtil with the path,
    // and throws on text that is not an unsigned number.
    ModelUtil.loadSLMAndWriteModel(args[1], uint.Parse(args[2]));
    Console.WriteLine("wrote " + args[1]);
}
else if (args.Length == 2 && args[0] == "info")
{
    // info: loads into a fresh ModelFile and prints each model's geometries, shaders and lights in
    // list order.
    ModelFile mdl = new ModelFile();
    ModelUtil.load(args[1], mdl);
    foreach (ModelEntry model in mdl.models)
    {
        Console.WriteLine("model \"" + model.name + "\"");
        for (int i = 0; i < model.geometrys.Count; i++)
            Console.WriteLine("  geometry " + i + ": " + model.geometrys[i].verts.Count + " vertices, "
                + model.geometrys[i].polys.Count + " triangles, shader " + model.geometrys[i].shaderIndex);
        for (int i = 0; i < model.shaders.Count; i++)
        {
            ModelShader shader = model.shaders[i];
            // A collision material prints only its surface type; any other shader prints its name
            // and four texture names.
            Console.WriteLine("  shader " + i + ": " + (shader.IsCollision ? "collision, surface " + shader.surfaceType
                : "\"" + shader.shaderName + "\" diffuse \"" + shader.diffMapName + "\" normal \"" + shader.normMapName
                + "\" specular \"" + shader.specMapName + "\" environment \"" + shader.envMapName + "\""));
        }
        foreach (Light light in model.lights)
            Console.WriteLine("  light at " + light.posX + ", " + light.posY + ", " + light.posZ
                + " colour " + light.R + ", " + light.G + ", " + light.B + ", " + light.A);
    }
}
else
{
    Console.WriteLine("usage: slm <model file> | model <path> <type> | info <model file>");
    // Any other argument shape prints usage and exits with 1; each handled command reaches the
    // return of 0.
    return 1;
}
return 0;
