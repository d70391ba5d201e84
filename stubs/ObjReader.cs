// Stand-in for the OBJ reader plug-in: a real parser of the v, o/g and f lines of an OBJ file that
// makes one GameObject per part, each with a MeshRenderer whose bounds cover that part's vertices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class ObjReader
{
    public static ObjReader use = new ObjReader();

    /// <summary>Null when the file is missing.</summary>
    public GameObject[] ConvertFile(string path, bool useMtl, Material standardMaterial, Material transparentMaterial)
    {
        if (!File.Exists(path)) return null;
        var vertices = new List<Vector3>();
        var parts = new List<KeyValuePair<string, List<Vector3>>>();
        List<Vector3> part = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string[] w = raw.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "v" && w.Length >= 4)
                vertices.Add(new Vector3(Number(w[1]), Number(w[2]), Number(w[3])));
            else if ((w[0] == "o" || w[0] == "g") && w.Length > 1)
            {
                part = new List<Vector3>();
                parts.Add(new KeyValuePair<string, List<Vector3>>(w[1], part));
            }
            else if (w[0] == "f")
            {
                if (part == null) { part = new List<Vector3>(); parts.Add(new KeyValuePair<string, List<Vector3>>("default", part)); }
                for (int i = 1; i < w.Length; i++)
                {
                    int index = int.Parse(w[i].Split('/')[0], CultureInfo.InvariantCulture);
                    part.Add(vertices[index < 0 ? vertices.Count + index : index - 1]);
                }
            }
        }

        var objects = new List<GameObject>();
        foreach (var p in parts)
        {
            if (p.Value.Count == 0) continue;
            GameObject go = new GameObject(p.Key);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            Bounds b = new Bounds(p.Value[0], Vector3.zero);
            foreach (Vector3 v in p.Value) b.Encapsulate(v);
            renderer.localBounds = b;
            renderer.material = standardMaterial;
            objects.Add(go);
        }
        return objects.ToArray();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
