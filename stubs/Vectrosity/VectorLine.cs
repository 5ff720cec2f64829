// Stand-in for the Vectrosity line renderer (a renderer: plain). A line keeps its points, material,
// width and texture values, and Draw3D keeps the points it drew.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public enum Joins
    {
        Weld,
        None
    }

    public class VectorLine
    {
        static Canvas s_canvas;
        static Canvas s_canvas3D;

        public string name;
        public List<Vector3> points3;
        public Material material;
        public float lineWidth;
        public float textureScale;
        public float textureOffset;
        public List<Vector3> drawnPoints = new List<Vector3>();

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = new List<Vector3>(points);
            this.material = material;
            lineWidth = width;
        }

        public static Canvas canvas
        {
            get { return s_canvas ? s_canvas : (s_canvas = new GameObject("VectorCanvas").AddComponent<Canvas>()); }
        }

        public static Canvas canvas3D
        {
            get { return s_canvas3D ? s_canvas3D : (s_canvas3D = new GameObject("VectorCanvas3D").AddComponent<Canvas>()); }
        }

        public static void SetCanvasCamera(Camera camera)
        {
        }

        public static void SetCamera3D(Camera camera)
        {
        }

        /// <summary>
        /// Only copies the points; Vectrosity builds the line mesh, but this stub draws nothing.
        /// </summary>
        public void Draw3D()
        {
            drawnPoints = new List<Vector3>(points3);
        }
    }
}
