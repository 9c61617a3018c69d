using System.Collections.Generic;

namespace AppFrameWork
{
    /// <summary>
    /// One corner of an eye-diagram mask: X as a fraction of the unit interval, Y in volts.
    /// </summary>
    public class EyeDiagramMaskVertex
    {
        public double XCoordinate;
        public double YCoordinate;

        public EyeDiagramMaskVertex(double x, double y)
        {
            XCoordinate = x;
            YCoordinate = y;
        }
    }

    /// <summary>
    /// The mask regions of an eye diagram: the corners of each region by mask id (1, 2, ...).
    /// </summary>
    public class EyeDiagramMaskVertexData
    {
        public Dictionary<int, List<EyeDiagramMaskVertex>> ListOfMaskVertex = new Dictionary<int, List<EyeDiagramMaskVertex>>();

        public void AddVertexData(int maskId, double X, double Y)
        {
            if (!ListOfMaskVertex.ContainsKey(maskId))
                ListOfMaskVertex[maskId] = new List<EyeDiagramMaskVertex>();
            ListOfMaskVertex[maskId].Add(new EyeDiagramMaskVertex(X, Y));
        }
    }
}
